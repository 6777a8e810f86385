/*
 * Recolours the pixels under a hard-edged circular brush to the hue of the tool colour, keeping
 * each pixel's saturation, brightness and alpha. A gray tool colour desaturates the pixels
 * instead. Dabs come from mouse-down and from moves with a button held. Each dab reports its
 * clamped square as a dirty rectangle and widens a stroke bounding box, which MouseUp reports and
 * resets. The radius comes from a tool-strip combo box.
 */
using System;
using System.Collections.Generic;
using NORDENEX.Base;
using System.Drawing;
using System.Windows.Forms;
using NORDENEX;

namespace NORDENEX.Tools
{
	class HueBrush : DrawingTool
	{
		float Radius;
		float MinX, MinY, MaxX, MaxY;

		public HueBrush()
		{
			Radius = 25;
			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MaxX = float.MinValue;
			MaxY = float.MinValue;
		}

		public override void Activate(Form
			ParentForm)
		{
			this.SetRenderedCursor(CursorType.Circular, Radius);
		}

		/// <summary>
		/// Angles at or above 360 lose whole turns (725 becomes 5), and a negative angle gains one
		/// turn (-30 becomes 330).
		/// </summary>
		public static double AngleConstrain(double MyAngle)
		{
			if (MyAngle >= 360)
				MyAngle -= Math.Floor(MyAngle / 360) * 360;
			if (MyAngle < 0)
				MyAngle += 360;

			return MyAngle;
		}

		public override CursorType CursorType
		{
			get { return CursorType.Circular; }
		}

		/// <summary>
		/// Takes the plain average of the three colour bytes with integer division and keeps alpha:
		/// (200, 100, 0) becomes 100 in each channel.
		/// </summary>
		private uint Desaturate(uint color)
		{
			uint r, g, b, aa, gray;
			r = (color & 0xFF0000) >> 16;
			g = (color & 0xFF00) >> 8;
			b = (color & 0xFF);

			aa = (color & 0xff000000);

			gray = (r + g + b) / 3;
			return aa | gray << 16 | gray << 8 | gray;
		}

		public override string HintString
		{
			get { return "Hue Brush Tool - Changes the defining color of pixels"; }
		}

		public override Bitmap Icon
		{
			get { return MainPlugin.Properties.Resources.Huebrush24; }
		}

		public override string Name
		{
			get { return "Hue Brush"; }
		}

		/// <summary>
		/// True when all three colour bytes match; alpha is ignored.
		/// </summary>
		private bool IsGrayscale(uint color)
		{
			uint r, g, b;
			r = (color & 0xFF0000) >> 16;
			g = (color & 0xFF00) >> 8;
			b = (color & 0xFF);

			return (r == g && r == b);
		}

		// We do different processing for grayscale hues source colours because the hue of grayscale colors is 0, and it cannot be changed
		public override unsafe void MouseDown(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
			// The square around the brush circle, clamped to the image below. Pixel indices come
			// from these float bounds, taken in ints, as a float loses whole numbers past 2^24.
			float actingRegionX1 = (float)Math.Floor(x - Radius);
			float actingRegionY1 = (float)Math.Floor(y - Radius);
			float actingRegionX2 = (float)Math.Ceiling(x + Radius);
			float actingRegionY2 = (float)Math.Ceiling(y + Radius);
			float wf = w, hf = h;
			// Squared radius, so the circle test below needs no square root.
			float denom = (Radius * Radius);
			uint* p;

			double toolHue = 0;
			double s = 0;
			double v = 0;

			// Only toolHue is used later; the tool colour's saturation and value play no part.
			EOColorspaceConverter.RGBtoHSV((clr & 0x00ff0000) >> 16, (clr & 0x0000ff00) >> 8, clr & 0xff, out toolHue, out s, out v);


			if (actingRegionX1 < 0) actingRegionX1 = 0;
			if (actingRegionY1 < 0) actingRegionY1 = 0;

			if (actingRegionX2 > wf) actingRegionX2 = wf;
			if (actingRegionY2 > hf) actingRegionY2 = hf;

			// A square wholly outside the image leaves the bounding box untouched, which MouseUp
			// relies on to detect an empty stroke.
			if (actingRegionX2 < 0 || actingRegionY2 < 0 || actingRegionX1 >= wf || actingRegionY1 >= hf)
				return;

			// Calculate the bounding box to take resizing into account
			if (actingRegionX1 < MinX) MinX = actingRegionX1;
			if (actingRegionY1 < MinY) MinY = actingRegionY1;
			if (actingRegionX2 > MaxX) MaxX = actingRegionX2;
			if (actingRegionY2 > MaxY) MaxY = actingRegionY2;

			if (IsGrayscale(clr))
			{
				// It's a grayscale color, so we can just desaturate the resulting pixel (because the hue is undefined).
				for (float j = actingRegionY1; j < actingRegionY2; ++j)
				{
					p = bits + ((int)j * w + (int)actingRegionX1);
					for (float i = actingRegionX1; i < actingRegionX2; ++i)
					{
						double xComponent = (i - x) * (i - x);
						double yComponent = (j - y) * (j - y);
						// Only pixels strictly inside the circle change; there is no soft rim
						// here.
						if (xComponent + yComponent < denom)
						{
							if (sel == null)
							{
								*p = Desaturate(*p);
							}
							else
							{
								// With a selection, the desaturated pixel is blended into the
								// original by that pixel's selection byte.
								ImageUtility.SelectionWeigh(p, Desaturate(*p), sel[(int)j * w + (int)i]);
							}
						}

						p++;
					}
				}
			}
			else
			{
				// This is not a grayscale color, so the hue actually has to be applied

				for (float j = actingRegionY1; j < actingRegionY2; ++j)
				{
					p = bits + ((int)j * w + (int)actingRegionX1);
					for (float i = actingRegionX1; i < actingRegionX2; ++i)
					{
						double xComponent = (i - x) * (i - x);
						double yComponent = (j - y) * (j - y);
						if (xComponent + yComponent < denom)
						{
							uint r, g, b, aa;
							r = (*p & 0xFF0000) >> 16;
							g = (*p & 0xFF00) >> 8;
							b = (*p & 0xFF);
							aa = (*p & 0xFF000000);

							double pixelH;
							double pixelS;
							double pixelV;

							// The pixel's own hue is replaced; its saturation, value and alpha aa
							// carry into the new colour.
							EOColorspaceConverter.RGBtoHSV(r, g, b, out pixelH, out pixelS, out pixelV);
							if (sel == null)
							{
								*p = EOColorspaceConverter.HSVtoRGB(toolHue, pixelS, pixelV, aa);
							}
							else
							{
								ImageUtility.SelectionWeigh(p, EOColorspaceConverter.HSVtoRGB(toolHue, pixelS, pixelV, aa), sel[(int)j * w + (int)i]);
							}
						}

						p++;
					}
				}
			}
			// The whole clamped square is reported, though only the circle inside it changed.
			urects.Add(new Rectangle((int)actingRegionX1, (int)actingRegionY1,
				(int)actingRegionX2 - (int)actingRegionX1, (int)actingRegionY2 - (int)actingRegionY1));
		}

		public override unsafe void MouseMove(MouseEventArgs e, uint ToolClr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
			// A move paints only while a button is held, so a drag lays down a chain of dabs.
			if (e.Button != MouseButtons.None)
				MouseDown(e, ToolClr, bits, x, y, w, h, sel, urects);
		}

		public override unsafe void MouseUp(MouseEventArgs e, uint ToolClr, uint* bits,
			float x, float y, int w, int h, byte* sel, ref Rectangle VisualUpdateRect, ref Rectangle ModifiedRect)
		{
			// Width and height are computed from truncated ints, so bounds 2.0 to 10.0 give a
			// rectangle at x=2 with width 8. If no dab landed in the image, MinX
			// stays at float.MaxValue and the rectangle is empty.
			ModifiedRect = MinX > MaxX ? Rectangle.Empty : new Rectangle((int)MinX, (int)MinY, (int)MaxX - (int)MinX, (int)MaxY - (int)MinY);

			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MaxX = float.MinValue;
			MaxY = float.MinValue;
		}


		public override void PopulateToolStrip(ToolStrip ConfigToolStrip)
		{
			ToolStripLabel tsl0;
			ToolStripComboBox tscb;

			tsl0 = new ToolStripLabel("Radius: ");
			tscb = new ToolStripComboBox("RadComboBox");
			tscb.DropDownStyle = ComboBoxStyle.DropDown;
			// Text is set before the handlers are hooked, so setup fires no change events.
			tscb.Text = Convert.ToString(Radius);


			// List entries run from 1.0 to 99.0.
			for (int i = 1; i < 100; i++)
				tscb.Items.Add(Convert.ToString(i) + ".0");

			tscb.SelectedIndexChanged += new EventHandler(tscb_SelectedIndexChanged);
			tscb.TextChanged += new EventHandler(tscb_TextChanged);

			ConfigToolStrip.Items.Add(tsl0);
			ConfigToolStrip.Items.Add(tscb);
		}
		void tscb_SelectedIndexChanged(object sender, EventArgs e)
		{
			Radius = Convert.ToSingle(((ToolStripComboBox)sender).Text);
			this.SetRenderedCursor(CursorType.Circular, Radius);
		}
		void tscb_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Typed text that will not parse falls back to a radius of 10.
				Radius = Convert.ToSingle(((ToolStripComboBox)sender).Text);
			}
			catch (Exception)
			{
				Radius = 10.0f;
			}
			// Resizes the drawn cursor to match the new radius.
			this.SetRenderedCursor(CursorType.Circular, Radius);
		}
	}
}
