/*
 * Counts 4-connected regions of white pixels in the first selected image and reports the count in
 * a message box. Execute scans row by row, and each white pixel not yet visited starts a new
 * region. BoolFloodFill then marks that whole region in the shared visited array so it is not
 * counted again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using NORDENEX.Base;

namespace NORDENEX.Info
{
	class ContigWhiteCount : Information
	{
		/// <summary>
		/// Only the low 24 bits are set, so the alpha byte never takes part in the match.
		/// </summary>
		uint clr;

		public ContigWhiteCount()
			: base()
		{
			clr = 0x00FFFFFF;
		}

		/// <summary>
		/// Stack-based fill from (x, y), with the stack's capacity preset to w*h.
		/// </summary>
		unsafe void BoolFloodFill(uint* img, int w, int h, bool[] visited, int x, int y)
		{
			Point c;
			int i;
			Stack<Point> s = new Stack<Point>(w * h);

			s.Push(new Point(x, y));
			while (s.Count > 0)
			{
				c = s.Pop();
				i = c.Y * w + c.X;
				if (!visited[i])
				{
					visited[i] = true;
					// Every popped pixel is marked visited, white or not. Only white pixels push
					// neighbours, so the fill stops at the region border, and diagonal contact
					// does not join regions.
					if ((img[i] & 0xFFFFFF) == clr)
					{
						// push neighbours
						if ((c.X - 1) >= 0)
							s.Push(new Point(c.X - 1, c.Y));

						if ((c.X + 1) < w)
							s.Push(new Point(c.X + 1, c.Y));

						if ((c.Y - 1) >= 0)
							s.Push(new Point(c.X, c.Y - 1));

						if ((c.Y + 1) < h)
							s.Push(new Point(c.X, c.Y + 1));
					}
				}
			}
		}

		public override unsafe NORDENEXReturnCode Execute(Document doc, Form AppForm)
		{
			uint* p;
			int w = 0, h = 0;
			uint* imageData = doc.Images.GetDataPointer(doc.FirstSelectedIndex,
				out w, out h);
			uint count = 0;
			bool[] visited = new bool[w * h];

			Array.Clear(visited, 0, w * h);

			for (int y = 0; y < h; y++)
			{
				p = imageData + y * w;
				for (int x = 0; x < w; x++)
				{
					if (((*p & clr) == clr) && (!visited[y * w + x]))
					{
						count++;
						BoolFloodFill(imageData, w, h, visited, x, y);
					}
					p++;
				}

				// Progress runs from 0 up to (h-1)/h, one step per row.
				OnProgress((float)y / h);
			}

			// The low byte is printed first, so 0x00FFFFFF shows as RGB(255, 255, 255).
			MessageBox.Show("Contiguous Region Count\r\n\r\n" +
				"There " + ((count == 1) ? "is " : "are ") +
				Convert.ToString(count) + " contiguous region" +
				((count == 1) ? "" : "s") +
				" of color RGB(" + Convert.ToString(clr & 0xFF) + ", " +
				Convert.ToString((clr & 0xFF00) >> 8) + ", " +
				Convert.ToString((clr & 0xFF0000) >> 16) + ").",
				AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get
			{
				return "Count number of contiguos pure-white (RGB(255,255,255)) regions";
			}
		}
	}
}
