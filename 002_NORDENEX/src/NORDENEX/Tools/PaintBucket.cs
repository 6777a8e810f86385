/*
 * Flood-fills from the clicked pixel. With Continuous on it fills the four-connected region of
 * similar colour; with it off it fills every similar pixel in the image. Similarity is the
 * Euclidean distance of the colour bytes, with alpha included when Alpha Sensitive is on, compared
 * against a tolerance set as a percentage of the largest possible distance. The tool strip must be
 * populated before the alpha button's handler runs, because that handler reads the tolerance
 * combo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using NORDENEX.Base;
using System.Drawing.Drawing2D;

namespace NORDENEX.Tools
{
	/// <summary>
	/// Flood-fill tool. Pixels are 32-bit words read as blue in the low byte and alpha in the high
	/// byte by PxlDistance.
	/// </summary>
	class PaintBucket : DrawingTool
	{
		/// <summary>
		/// Largest distance still counted as a match; it is derived from the combo's percentage,
		/// not entered directly.
		/// </summary>
		private uint					m_tolerance;
		private ToolStripComboBox		tolCombo;
		private bool					m_continuous;
		private bool					m_fillAlpha;
		private bool					m_alphaSensitive;

		public PaintBucket()
		{
			m_continuous = true;
			m_fillAlpha = true;
			m_alphaSensitive = false;
			tolCombo = null;
		}


		private void AlphaSensitiveBtn_CheckedChanged(object sender, EventArgs e)
		{
			m_alphaSensitive = ((ToolStripButton)sender).Checked;
			// The largest distance differs with alpha (441 without, 510 with), so the tolerance is
			// recomputed for the same percentage.
			m_tolerance = (uint)((tolCombo.SelectedIndex / 100.0f) * PxlDistance(0, uint.MaxValue, m_alphaSensitive));
		}

		private void ContBtn_Click(object sender, EventArgs e)
		{
			m_continuous = ((ToolStripButton)sender).Checked;
		}

		public override CursorType CursorType
		{
			get { return CursorType.None; }
		}


		private unsafe void FillContinuous(int x, int y, uint* bits, int w, int h, uint pxl, uint clr, byte* sel)
		{
			int offset = 0;
			int area = w * h;
			// Without fill-alpha, the fill colour loses its alpha byte so each pixel keeps its
			// own.
			if (!m_fillAlpha)
			{
				clr &= 0x00ffffff;
			}

			Point p;
			// Marks each pixel once it has been examined, matched or not, so it is tested only
			// once even though neighbours can push it up to four times.
			bool[] filled = new bool[area];
			Array.Clear(filled, 0, area);

			Stack<Point> toFill = new Stack<Point>(area);
			// The seed always matches, because pxl was read from it, so the fill covers at least
			// one pixel.
			toFill.Push(new Point(x, y));
			while (toFill.Count > 0)
			{
				p = toFill.Pop();
				offset = p.Y * w + p.X;
				if (filled[offset] == false)
				{
					filled[offset] = true;
					// Pixels are matched against the seed colour pxl, not against pixels already
					// recoloured, so the fill cannot spread through its own paint.
					if (PxlDistance(bits[offset],pxl,m_alphaSensitive) <= m_tolerance)
					{
						if (sel == null)
						{
							if (m_fillAlpha)
							{
								bits[offset] = clr;
							}
							else
							{
								bits[offset] &= 0xff000000;
								bits[offset] |= clr;
							}
						}
						else
						{
							if (m_fillAlpha)
							{
								blender.Blend(clr, bits + offset, sel[offset]);
							}
							else
							{
								blender.Blend(bits[offset] & 0xff000000 | clr, bits + offset, sel[offset]);
							}
						}

						// Continue connected stack
						if (p.X - 1 >= 0)
						{
							toFill.Push(new Point(p.X - 1, p.Y));
						}
						if (p.X + 1 < w)
						{
							toFill.Push(new Point(p.X + 1, p.Y));
						}
						if (p.Y - 1 >= 0)
						{
							toFill.Push(new Point(p.X, p.Y - 1));
						}
						if (p.Y + 1 < h)
						{
							toFill.Push(new Point(p.X, p.Y + 1));
						}
					}
				}
			}
		}

		public override Bitmap Icon
		{
			get { return MainPlugin.Properties.Resources.paint24; }
		}

		public override string Name
		{
			get { return "Paint Bucket Tool"; }
		}

		public override unsafe void MouseDown(MouseEventArgs e, uint clr, uint* bits, float x, float y, int w, int h, byte* sel, List<Rectangle> urects)
		{
			if (x >= w || y >= h || x < 0 || y < 0)
			{
				return;
			}
			// The float position was bounds-checked above, so flooring it gives a valid pixel
			// index.
			uint pxl = bits[(int)Math.Floor(y) * w + (int)Math.Floor(x)];
			if (m_continuous)
			{
				FillContinuous((int)Math.Floor(x), (int)Math.Floor(y), bits, w, h, pxl, clr, sel);
			}
			else
			{
				// Non-continuous mode recolours every matching pixel in the image, comparing alpha
				// when the button says so, as the tolerance does.
				uint* p;
				for (int i = 0; i < h; ++i)
				{
					p = bits + (i * w);
					for (int j = 0; j < w; ++j)
					{
						if (PxlDistance(*p, pxl, m_alphaSensitive) <= m_tolerance)
						{
							if (sel == null)
							{
								*p = clr;
							}
							else
							{
								ImageUtility.SelectionWeigh(p, clr, sel[i * w + j]);
							}
						}
						p++;
					}
				}
			}
			// A fill can reach anywhere in the image, so the whole image is reported as changed.
			urects.Add(new Rectangle(0, 0, w, h));
		}

		public override unsafe void MouseUp(MouseEventArgs e, uint ToolClr, uint* bits, float x, float y, int w, int h, byte* sel, ref Rectangle VisualUpdateRect, ref Rectangle ModifiedRect)
		{
			ModifiedRect = new Rectangle(0, 0, w, h);
		}

		public override void PopulateToolStrip(ToolStrip ConfigToolStrip)
		{
			ToolStripLabel tsl0 = new ToolStripLabel("Tolerance:");
			ConfigToolStrip.Items.Add(tsl0);

			tolCombo = new ToolStripComboBox();
			for (int i = 0; i <= 100; ++i)
			{
				tolCombo.Items.Add(i);
			}
			tolCombo.SelectedIndexChanged += new EventHandler(tolCombo_SelectedIndexChanged);
			// This is set after the handler is hooked, so the handler runs once here and gives
			// m_tolerance its first value: 10% of 441, which is 44.
			tolCombo.SelectedIndex = 10;
			ConfigToolStrip.Items.Add(tolCombo);

			ToolStripButton conBtn = new ToolStripButton("Continuous");
			// Checked matches the default of m_continuous, which is true.
			conBtn.Checked = true;
			conBtn.CheckOnClick = true;
			conBtn.Click += new EventHandler(ContBtn_Click);
			ConfigToolStrip.Items.Add(conBtn);

			ToolStripButton alphasensBtn = new ToolStripButton("Alpha Sensitive");
			alphasensBtn.Checked = m_alphaSensitive;
			alphasensBtn.CheckOnClick = true;
			alphasensBtn.CheckedChanged += new EventHandler(AlphaSensitiveBtn_CheckedChanged);
			ConfigToolStrip.Items.Add(alphasensBtn);
		}

		private uint PxlDistance(uint P1, uint P2, bool includeAlpha)
		{
			uint r0, g0, b0, a0;
			uint r1, g1, b1, a1;
			b0 = P1 & 0x000000ff;
			g0 = (P1 & 0x0000ff00) >> 8;
			r0 = (P1 & 0x00ff0000) >> 16;
			a0 = (P1 & 0xff000000) >> 24;
			b1 = P2 & 0x000000ff;
			g1 = (P2 & 0x0000ff00) >> 8;
			r1 = (P2 & 0x00ff0000) >> 16;
			a1 = (P2 & 0xff000000) >> 24;

			// The uint difference wraps when r1 < r0, but its square wraps back to the true
			// square, which fits in 32 bits since it is at most 65025.
			double d1 = (r1 - r0) * (r1 - r0);
			double d2 = (g1 - g0) * (g1 - g0);
			double d3 = (b1 - b0) * (b1 - b0);
			double d4 = (a1 - a0) * (a1 - a0);

			if (includeAlpha)
			{
				// The cast truncates: colours that differ by 3 in each of r, g and b give
				// sqrt(27), so 5.
				return (uint)Math.Sqrt(d1 + d2 + d3 + d4);
			}
			else
			{
				return (uint)Math.Sqrt(d1 + d2 + d3);
			}
		}

		private void tolCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_tolerance = (uint)((tolCombo.SelectedIndex / 100.0f) * PxlDistance(0, uint.MaxValue, m_alphaSensitive));
		}
	}
}
