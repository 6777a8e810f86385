using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NORDENEX.Tests
{
	/// <summary>
	/// MainPlugin.dll as the program joins it: its tools through their buttons, option strips and
	/// mouse strokes on the render panel, its information items and shader modifiers through their
	/// menu items (see App). Tool colours 0 and 1 start white and black; XButton1 paints with red.
	/// </summary>
	public class PluginToolTests
	{
		static readonly uint Gray = Argb(255, 128, 128, 128), White = Argb(255, 255, 255, 255), Black = Argb(255, 0, 0, 0);

		static uint Argb(int a, int r, int g, int b)
		{
			return (uint)Color.FromArgb(a, r, g, b).ToArgb();
		}

		static Bitmap Image(int w, int h, Func<int, int, uint> color)
		{
			Bitmap b = new Bitmap(w, h);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					b.SetPixel(x, y, Color.FromArgb((int)color(x, y)));
			return b;
		}

		/// <summary>
		/// 30x10: columns 0-9 and 20-29 gray 100, 10-19 blue; (2,2) is near the gray, (3,3) far.
		/// </summary>
		static Bitmap Stripes()
		{
			return Image(30, 10, (x, y) => x == 2 && y == 2 ? Argb(255, 130, 100, 100) : x == 3 && y == 3 ? Argb(255, 255, 255, 100)
				: x / 10 == 1 ? Argb(255, 0, 0, 255) : Argb(255, 100, 100, 100));
		}

		static uint[] Pixels(App app)
		{
			return App.Pixels(app.Doc.Images, 0);
		}

		static int Count(App app, uint color)
		{
			return Pixels(app).Count(p => p == color);
		}

		/// <summary>
		/// Indices of the pixels in the rectangles of a w pixels wide image.
		/// </summary>
		static int[] Indices(int w, params Rectangle[] rects)
		{
			return rects.SelectMany(r => Enumerable.Range(r.Y, r.Height).SelectMany(y => Enumerable.Range(y * w + r.X, r.Width))).OrderBy(i => i).ToArray();
		}

		static unsafe int[] Selected(Document doc)
		{
			List<int> a = new List<int>();
			for (int i = 0; i < doc.Selection.CanvasWidth * doc.Selection.CanvasHeight; i++)
				if (doc.Selection.Bytes[i] != 0)
					a.Add(i);
			return a.ToArray();
		}

		static void Undo(App app)
		{
			app.Click("tsmiEdit", "tsmiUndo");
		}

		/// <summary>
		/// Clicks the tool button of the plug-in class and returns the strip of its options.
		/// </summary>
		static ToolStrip Pick(App app, string tool)
		{
			app.Get<ToolStrip>("ToolsStrip").Items.Cast<ToolStripItem>().First(b => b.Tag != null && b.Tag.GetType().Name == tool).PerformClick();
			return app.Get<ToolStrip>("ToolToolStrip");
		}

		static T Option<T>(ToolStrip options, int n = 0) where T : ToolStripItem
		{
			return options.Items.OfType<T>().ElementAt(n);
		}

		/// <summary>
		/// Presses the button at the first image point, moves through the others and releases it
		/// at the last one, on the render panel.
		/// </summary>
		static void Stroke(App app, MouseButtons button, params Point[] points)
		{
			Control panel = app.Get<Panel>("RenderPanel");
			object rp = App.Call(app.Get<object>("m_activeLayout"), "get_RenderPanel");
			RectangleF canvas = (RectangleF)App.Call(rp, "GetCanvasRectangle", App.Call(app.Form, "GetWorkingArea"));
			Func<Point, int, MouseEventArgs> at = (p, clicks) => new MouseEventArgs(button, clicks, p.X + (int)canvas.X, p.Y + (int)canvas.Y, 0);
			App.Call(panel, "OnMouseDown", at(points[0], 1));
			foreach (Point p in points.Skip(1))
				App.Call(panel, "OnMouseMove", at(p, 0));
			App.Call(panel, "OnMouseUp", at(points.Last(), 1));
		}

		static IEnumerable<ToolStripMenuItem> Items(ToolStripMenuItem menu)
		{
			return menu.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(i => new[] { i }.Concat(Items(i)));
		}

		/// <summary>
		/// Clicks the menu item of the plug-in class under the menu and waits.
		/// </summary>
		static void Run(App app, string menu, string type)
		{
			Items(app.Get<ToolStripMenuItem>(menu)).First(i => i.Tag != null && i.Tag.GetType().Name == type).PerformClick();
			app.Wait();
		}

		[Fact]
		public void BrushPaintsASoftEdgedDiscAndItsOptionsSetRadiusAndSoftening()
		{
			App.Run(app => {
				ToolStrip options = Pick(app, "Brush");
				// Radius 10 with a 2 pixel soft rim: solid up to 8 from the centre, then blended.
				Stroke(app, MouseButtons.Left, new Point(20, 15));
				uint[] px = Pixels(app);
				Assert.Equal(197, px.Count(p => p == White));
				Assert.Equal(40 * 30 - 305, px.Count(p => p == Gray));
				uint rim = px[15 * 40 + 29];
				Assert.True((rim & 0xFF) > 128 && (rim & 0xFF) < 255 && rim >> 24 == 255, rim.ToString("X8"));

				Option<ToolStripComboBox>(options, 0).Text = "4";
				Option<ToolStripComboBox>(options, 1).Text = "0";
				Stroke(app, MouseButtons.Left, new Point(5, 5));
				Assert.Equal(197 + 45, Count(app, White));
				Assert.Equal(40 * 30 - 305 - 45, Count(app, Gray));

				Undo(app);
				Assert.Equal(197, Count(app, White));
				Assert.Equal(40 * 30 - 305, Count(app, Gray));
			}, Image(40, 30, (x, y) => Gray));
		}
	}
}
