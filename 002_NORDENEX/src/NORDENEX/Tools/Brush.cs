/*
 * Paints a filled circle with a soft rim into a 32-bit pixel buffer on mouse-down and on every
 * move while a button is held. Each dab clamps its square to the image, paints it, reports the
 * square as a dirty rectangle and widens a stroke bounding box. MouseUp turns that box into the
 * modified rectangle and then resets it. Radius and rim width come from two tool-strip combo
 * boxes.
 */
using System;
using System.Collections.Generic;
using NORDENEX.Base;
using System.Drawing;
using System.Windows.Forms;

namespace NORDENEX.Tools
{
	class Brush : DrawingTool
	{
		float Radius;
		/// <summary>
		/// Width of the soft rim, measured inward from the circle's edge; 0 gives a hard edge,
		/// since no distance is both below 0 and at least 0.
		/// </summary>
		float SRadius;

		/// <summary>
		/// Bounding box of every dab in the current stroke; the extreme start values let the first
		/// dab set it.
		/// </summary>
		float MinX, MinY, MaxX, MaxY;

		public Brush()
		{
			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MaxX = float.MinValue;
			MaxY = float.MinValue;
			Radius = 10;
			SRadius = 2;
		}

		public override void Activate(Form
			ParentForm)
		{
			this.SetRenderedCursor(CursorType.Circular, Radius);
		}

		public override CursorType CursorType
		{
			get { return CursorType.Circular; }
		}

		/// <summary>
		/// Does the same painting as the selection path in MouseDown, for when there is no
		/// selection buffer; here the solid core overwrites pixels outright, alpha included.
		/// </summary>
		unsafe private void DrawNoSelection(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, List<Rectangle> urects)
		{
			float actingRegionX1 = (float)Math.Floor(x - Radius);
			float actingRegionY1 = (float)Math.Floor(y - Radius);
			float actingRegionX2 = (float)Math.Ceiling(x + Radius);
			float actingRegionY2 = (float)Math.Ceiling(y + Radius);
			float denom = Radius * Radius;
			float wf = w, hf = h;
			if (actingRegionX1 < 0) actingRegionX1 = 0;
			if (actingRegionY1 < 0) actingRegionY1 = 0;

			if (actingRegionX2 > wf) actingRegionX2 = wf;
			if (actingRegionY2 > hf) actingRegionY2 = hf;

			// After clamping, a square that still lies past the image on either axis has nothing
			// to paint and leaves the bounding box untouched.
			if (actingRegionX2 < 0 || actingRegionY2 < 0 || actingRegionX1 >= wf || actingRegionY1 >= hf)
				return;

			// Calculate the bounding box to take resizing into account
			if (actingRegionX1 < MinX) MinX = actingRegionX1;
			if (actingRegionY1 < MinY) MinY = actingRegionY1;
			if (actingRegionX2 > MaxX) MaxX = actingRegionX2;
			if (actingRegionY2 > MaxY) MaxY = actingRegionY2;

			for (float j = actingRegionY1; j < actingRegionY2; ++j)
			{
				uint* p = bits + ((int)(j * wf + actingRegionX1));
				for (float i = actingRegionX1; i < actingRegionX2; ++i)
				{
					double xComponent = (i - x) * (i - x);
					double yComponent = (j - y) * (j - y);
					// distance is how far inside the circle's edge the pixel lies; a negative
					// value means it is outside the circle.
					float distance = Radius - (float)Math.Sqrt(xComponent + yComponent);
					if (distance < SRadius && distance >= 0)
					{
						// Alpha ramps from 0 at the edge to 255 at the rim's inner boundary: with
						// Radius 10 and SRadius 2, a pixel 9 from the centre gets 1*255/2, so 127.
						uint alpha = (uint)((distance) * 255 / (SRadius));
						blender.Blend((clr & 0x00FFFFFF) | alpha << 24, p);
					}
					else if ((xComponent + yComponent) < denom)
					{
						*p = clr;
					}
					p++;
				}
			}
			urects.Add(new Rectangle((int)actingRegionX1, (int)actingRegionY1,
				(int)actingRegionX2 - (int)actingRegionX1, (int)actingRegionY2 - (int)actingRegionY1));
		}

		public override string HintString
		{
			get { return "Circular brush tool with soft edges"; }
		}

		public override System.Drawing.Bitmap Icon
		{
			get { return MainPlugin.Properties.Resources.brush24; }
		}

		public override string Name
		{
			get { return "Brush"; }
		}

		public override unsafe void MouseDown(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
			if (sel == null)
			{
				DrawNoSelection(e, clr, bits, x, y, w, h, urects);
				return;
			}

			float actingRegionX1 = (float)Math.Floor(x - Radius);
			float actingRegionY1 = (float)Math.Floor(y - Radius);
			float actingRegionX2 = (float)Math.Ceiling(x + Radius);
			float actingRegionY2 = (float)Math.Ceiling(y + Radius);
			float denom = Radius * Radius;
			float wf = w, hf = h;
			if (actingRegionX1 < 0) actingRegionX1 = 0;
			if (actingRegionY1 < 0) actingRegionY1 = 0;

			if (actingRegionX2 > wf) actingRegionX2 = wf;
			if (actingRegionY2 > hf) actingRegionY2 = hf;

			if (actingRegionX2 < 0 || actingRegionY2 < 0 || actingRegionX1 >= wf || actingRegionY1 >= hf)
				return;

			// Calculate the bounding box to take resizing into account
			if (actingRegionX1 < MinX) MinX = actingRegionX1;
			if (actingRegionY1 < MinY) MinY = actingRegionY1;
			if (actingRegionX2 > MaxX) MaxX = actingRegionX2;
			if (actingRegionY2 > MaxY) MaxY = actingRegionY2;

			for (float j = actingRegionY1; j < actingRegionY2; ++j)
			{
				// Row start for row j; the pointer then steps one pixel per column, in step with
				// i.
				uint* p = bits + ((int)(j * wf + actingRegionX1));
				for (float i = actingRegionX1; i < actingRegionX2; ++i)
				{
					double xComponent = (i - x) * (i - x);
					double yComponent = (j - y) * (j - y);
					float distance = Radius - (float)Math.Sqrt(xComponent + yComponent);
					if (distance < SRadius && distance >= 0)
					{
						uint alpha = (uint)((distance) * 255 / (SRadius));
						// The rim colour replaces the tool colour's alpha with the ramp value, and
						// the blend is further scaled by this pixel's selection byte.
						blender.Blend((clr & 0x00FFFFFF) | alpha << 24, p, sel[(int)(j * wf + i)]);
					}
					else if ((xComponent + yComponent) < denom)
					{
						ImageUtility.SelectionWeigh(p, clr, sel[(int)(j * wf + i)]);
					}
					p++;
				}
			}
			urects.Add(new Rectangle((int)actingRegionX1, (int)actingRegionY1,
				(int)actingRegionX2 - (int)actingRegionX1, (int)actingRegionY2 - (int)actingRegionY1));
		}


		public override unsafe void MouseMove(MouseEventArgs e, uint toolClr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
			// Without a held button the cursor only hovers, so a drag becomes a chain of dabs.
			if (e.Button != MouseButtons.None)
				MouseDown(e, toolClr, bits, x, y, w, h, sel, urects);
		}

		public override unsafe void MouseUp(MouseEventArgs e, uint ToolClr, uint* bits,
			float x, float y, int w, int h, byte* sel, ref Rectangle Vur, ref Rectangle ModifiedRect)
		{
			// Reports the whole box of the stroke, then resets it so the next stroke starts empty.
			ModifiedRect = new Rectangle((int)MinX, (int)MinY, (int)MaxX - (int)MinX, (int)MaxY - (int)MinY);

			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MaxX = float.MinValue;
			MaxY = float.MinValue;
		}


		public override void PopulateToolStrip(ToolStrip ConfigToolStrip)
		{
			ToolStripLabel tsl0, tsl2;
			ToolStripComboBox Radcb, Softcb;

			tsl0 = new ToolStripLabel("Radius: ");
			Radcb = new ToolStripComboBox("RadiusComboBox");
			Radcb.DropDownStyle = ComboBoxStyle.DropDown;
			Radcb.Text = Convert.ToString(Radius);
			Radcb.Width = 64;

			tsl2 = new ToolStripLabel("Soften Radius: ");
			Softcb = new ToolStripComboBox("SoftenComboBox");
			Softcb.DropDownStyle = ComboBoxStyle.DropDown;
			Softcb.Text = Convert.ToString(SRadius);
			Softcb.Width = 64;

			// Radius offers 1 to 100; the soften list gets 0 to 99 in the loop and 100 after it,
			// so 101 entries.
			int i = 1;
			for (; i <= 100; i++)
			{
				Radcb.Items.Add(Convert.ToString(i));
				Softcb.Items.Add(Convert.ToString(i - 1));
			}
			Softcb.Items.Add(Convert.ToString(i - 1));

			// TextChanged is hooked too, so typed values apply as well as picks from the list;
			// Text was set before hooking, so no handler ran during setup.
			Radcb.SelectedIndexChanged += new EventHandler(RadCombo_SIC);
			Radcb.TextChanged += new EventHandler(RadCombo_SIC);

			Softcb.SelectedIndexChanged += new EventHandler(SoftenChange);
			Softcb.TextChanged += new EventHandler(SoftenChange);

			ConfigToolStrip.Items.Add(tsl0);
			ConfigToolStrip.Items.Add(Radcb);
			ConfigToolStrip.Items.Add(tsl2);
			ConfigToolStrip.Items.Add(Softcb);
		}

		void RadCombo_SIC(object sender, EventArgs e)
		{
			try
			{
				// Negative input is made positive, text that will not parse falls back to 10, and
				// 0 becomes 1 below so the circle is never empty.
				Radius = Math.Abs(Convert.ToSingle(((ToolStripComboBox)sender).Text));
			}
			catch (Exception)
			{
				Radius = 10.0f;
			}
			if (Radius == 0)
			{
				Radius = 1.0f;
			}
			// Keeps the drawn cursor the same size as the brush.
			this.SetRenderedCursor(CursorType.Circular, Radius);
		}

		void SoftenChange(object sender, EventArgs e)
		{
			try
			{
				// Parses like the radius, with 2 as the fallback.
				SRadius = Math.Abs(Convert.ToSingle(((ToolStripComboBox)sender).Text));
			}
			catch (Exception)
			{
				SRadius = 2.0f;
			}
			if (SRadius < 0)
			{
				SRadius = 2.0f;
			}
		}

	}
}
