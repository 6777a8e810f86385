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

		static int[] Indices(uint[] pixels, uint color)
		{
			return Enumerable.Range(0, pixels.Length).Where(i => pixels[i] == color).ToArray();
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

		static ToolStripComboBox Combo(ToolStrip options, int n = 0)
		{
			return options.Items.OfType<ToolStripComboBox>().ElementAt(n);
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

		/// <summary>
		/// The text of a message box (Mono's MessageBoxForm draws it itself).
		/// </summary>
		static string Said(Form box)
		{
			return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		}

		/// <summary>
		/// Holds or releases Alt as Control.ModifierKeys reads it: Mono keeps the key states in
		/// its X11 keyboard.
		/// </summary>
		static void Alt(bool down)
		{
			BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
			object keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", any).GetValue(null);
			((byte[])keyboard.GetType().GetField("key_state_table", any).GetValue(keyboard))[(int)Keys.Menu] = (byte)(down ? 0x80 : 0);
		}

		[Fact]
		public void BrushPaintsASoftEdgedDiscAndItsOptionsSetRadiusAndSoftening()
		{
			App.Run(app => {
				ToolStrip options = Pick(app, "Brush");
				// Radius 10 with a 2 pixel soft rim: the 197 pixels up to 8 from the centre are set,
				// the rest of the 305 pixels closer than 10 blended.
				Stroke(app, MouseButtons.Left, new Point(20, 15));
				uint[] px = Pixels(app);
				Assert.Equal(197, px.Count(p => p == White));
				Assert.Equal(40 * 30 - 305, px.Count(p => p == Gray));
				uint rim = px[15 * 40 + 29];
				Assert.True((rim & 0xFF) > 128 && (rim & 0xFF) < 255 && rim >> 24 == 255, rim.ToString("X8"));

				// Radius 4 without softening: the 45 pixels closer than 4 are set.
				Combo(options, 0).Text = "4";
				Combo(options, 1).Text = "0";
				Stroke(app, MouseButtons.Left, new Point(5, 5));
				Assert.Equal(197 + 45, Count(app, White));
				Assert.Equal(40 * 30 - 305 - 45, Count(app, Gray));

				Undo(app);
				Assert.Equal(197, Count(app, White));
				Assert.Equal(40 * 30 - 305, Count(app, Gray));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void EraserClearsADiscAndFadesItsRim()
		{
			App.Run(app => {
				Pick(app, "Eraser");
				Stroke(app, MouseButtons.Left, new Point(20, 15));
				uint[] px = Pixels(app);
				Assert.Equal(197, px.Count(p => p == 0));
				// As the brush: 197 pixels cleared, and one pixel into the 2 pixel rim keeps half the alpha.
				Assert.Equal(Gray & 0x7FFFFFFF, px[15 * 40 + 29]);
				Assert.Equal(40 * 30 - 305, px.Count(p => p == Gray));

				Undo(app);
				Assert.Equal(40 * 30, Count(app, Gray));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void SquareBrushBlendsEachPixelOnceAStrokeAndSetsInSetMode()
		{
			App.Run(app => {
				ToolStrip options = Pick(app, "SquareBrush");
				// Size 20, opaque, blending: the square from (10,5) to (30,25).
				Stroke(app, MouseButtons.Left, new Point(20, 15));
				Assert.Equal(Indices(40, new Rectangle(10, 5, 20, 20)), Indices(Pixels(app), White));
				Undo(app);
				Assert.Equal(40 * 30, Count(app, Gray));

				// Size 4, alpha 128: overlapping dabs of one stroke blend a pixel only once.
				Combo(options, 0).SelectedIndex = 3;
				Combo(options, 1).SelectedIndex = 128;
				Stroke(app, MouseButtons.Left, new Point(10, 10), new Point(11, 10), new Point(12, 10));
				uint[] px = Pixels(app);
				int[] painted = Indices(40, new Rectangle(8, 8, 6, 4));
				Assert.Equal(painted, Enumerable.Range(0, px.Length).Where(i => px[i] != Gray));
				Assert.Single(painted.Select(i => px[i]).Distinct());
				Assert.NotEqual(White, px[painted[0]]);

				// "Set" mode writes the colour with the brush's alpha; at the corner only the part
				// of the square on the canvas.
				Combo(options, 2).SelectedIndex = 1;
				Stroke(app, MouseButtons.Left, new Point(30, 20));
				Stroke(app, MouseButtons.Left, new Point(1, 1));
				Assert.Equal(Indices(40, new Rectangle(0, 0, 3, 3), new Rectangle(28, 18, 4, 4)), Indices(Pixels(app), White & 0x80FFFFFF));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void HueBrushDesaturatesWithGrayAndTakesTheHueOfAColourInItsRadius()
		{
			App.Run(app => {
				uint blue = Argb(255, 40, 80, 200);
				// Radius 5 (69 pixels). White keeps the mean; red keeps saturation and value, whose
				// product truncates to 39.
				Combo(Pick(app, "HueBrush")).Text = "5";
				Stroke(app, MouseButtons.Left, new Point(10, 10));
				Stroke(app, MouseButtons.XButton1, new Point(30, 20));
				Assert.Equal(69, Count(app, Argb(255, 106, 106, 106)));
				Assert.Equal(69, Count(app, Argb(255, 200, 39, 39)));
				Assert.Equal(40 * 30 - 138, Count(app, blue));

				Undo(app);
				Assert.Equal(69, Count(app, Argb(255, 106, 106, 106)));
				Assert.Equal(40 * 30 - 69, Count(app, blue));
			}, Image(40, 30, (x, y) => Argb(255, 40, 80, 200)));
		}

		[Fact]
		public void PaintBucketFillsTheConnectedRegionOrEveryMatchingPixel()
		{
			App.Run(app => {
				uint[] before = Pixels(app);
				ToolStrip options = Pick(app, "PaintBucket");
				// 10% tolerance: the pixel 30 away joins the fill, the far one does not.
				Stroke(app, MouseButtons.Left, new Point(5, 5));
				int[] left = Indices(30, new Rectangle(0, 0, 10, 10)).Where(i => i != 93).ToArray();
				Assert.Equal(left, Indices(Pixels(app), White));
				Undo(app);
				Assert.Equal(before, Pixels(app));

				// Not continuous: every pixel near the clicked colour, connected or not.
				options.Items.OfType<ToolStripButton>().First(b => b.Text == "Continuous").PerformClick();
				Stroke(app, MouseButtons.Right, new Point(25, 5));
				Assert.Equal(Indices(30, new Rectangle(0, 0, 10, 10), new Rectangle(20, 0, 10, 10)).Where(i => i != 93), Indices(Pixels(app), Black));
			}, Stripes());
		}

		[Fact]
		public void RectSelectSelectsTheDraggedRectangleOrSquareAndUndoRestoresTheSelection()
		{
			App.Run(app => {
				Pick(app, "RectSelect");
				Stroke(app, MouseButtons.Left, new Point(5, 4), new Point(15, 10));
				int[] rect = Indices(40, new Rectangle(5, 4, 10, 6));
				Assert.Equal(rect, Selected(app.Doc));

				// The right button drags a square anchored at the press point.
				Stroke(app, MouseButtons.Right, new Point(30, 20), new Point(24, 18));
				Assert.Equal(Indices(40, new Rectangle(24, 14, 6, 6)), Selected(app.Doc));

				Undo(app);
				Assert.Equal(rect, Selected(app.Doc));

				// With Alt held (subtract), a click without a drag takes nothing away.
				Alt(true);
				Stroke(app, MouseButtons.Left, new Point(8, 6));
				Alt(false);
				Assert.Equal(rect, Selected(app.Doc));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void PencilStrokePressedOffTheCanvasIsUndoneWhole()
		{
			App.Run(app => {
				Pick(app, "Pencil");
				// Pressed left of the canvas, the line comes in from the edge.
				Stroke(app, MouseButtons.Left, new Point(-5, 5), new Point(10, 5));
				Assert.Equal(Indices(40, new Rectangle(0, 5, 11, 1)), Indices(Pixels(app), White));
				Assert.Equal("Undo 1-Pixel pencil tool", app.Doc.Undos.GetUndoText());
				Undo(app);
				Assert.Equal(40 * 30, Count(app, Gray));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void FloodSelectSelectsTheConnectedSimilarPixels()
		{
			App.Run(app => {
				ToolStrip options = Pick(app, "FloodSelect");
				// 20% of the RGB difference takes the near pixel and leaves the far one.
				Stroke(app, MouseButtons.Left, new Point(5, 5));
				int[] left = Indices(30, new Rectangle(0, 0, 10, 10)).Where(i => i != 93).ToArray();
				Assert.Equal(left, Selected(app.Doc));

				// Comparing alpha only, every pixel matches.
				Combo(options, 1).SelectedIndex = 2;
				Stroke(app, MouseButtons.Left, new Point(5, 5));
				Assert.Equal(300, Selected(app.Doc).Length);

				Undo(app);
				Assert.Equal(left, Selected(app.Doc));
			}, Stripes());
		}

		[Fact]
		public void RectangleToolDrawsTheLastDraggedRectangleFilledAndFramed()
		{
			App.Run(app => {
				ToolStrip options = Pick(app, "RectangleTool");
				// The fill takes colour 0 and the frame colour 1; moving back shrinks the rectangle.
				Stroke(app, MouseButtons.Left, new Point(5, 5), new Point(20, 20), new Point(15, 12));
				Assert.Equal(Indices(40, new Rectangle(6, 6, 8, 5)), Indices(Pixels(app), White));
				int[] frame = Indices(40, new Rectangle(5, 5, 10, 1), new Rectangle(5, 11, 10, 1), new Rectangle(5, 6, 1, 5), new Rectangle(14, 6, 1, 5));
				Assert.Equal(frame, Indices(Pixels(app), Black));
				Assert.Equal(40 * 30 - 70, Count(app, Gray));
				Undo(app);
				Assert.Equal(40 * 30, Count(app, Gray));

				// "Frame only" frames in the colour of the button.
				Combo(options).SelectedIndex = 0;
				Stroke(app, MouseButtons.Left, new Point(5, 5), new Point(15, 12));
				Assert.Equal(frame, Indices(Pixels(app), White));
				Assert.Equal(40 * 30 - 30, Count(app, Gray));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void EllipseToolRunsOnTheRendererAndLeavesOneUndoStep()
		{
			App.Run(app => {
				uint[] before = Pixels(app);
				string opening = app.Doc.Undos.GetUndoText();
				Pick(app, "EllipseTool");
				Stroke(app, MouseButtons.Left, new Point(5, 5), new Point(15, 12));
				Assert.Equal("Undo Ellipse Tool (BETA)", app.Doc.Undos.GetUndoText());
				Undo(app);
				Assert.Equal(opening, app.Doc.Undos.GetUndoText());
				Assert.Equal(before, Pixels(app));
			}, Image(40, 30, (x, y) => Gray));
		}

		[Fact]
		public void AlphaCountReportsTheUniqueAlphaValues()
		{
			App.Run(app => {
				string said = null;
				App.Answer(box => {
					said = Said(box);
					box.Close();
				});
				Run(app, "miInformation", "AlphaCount");
				Assert.Equal("Alpha Count\n\nThere are 4 unique alpha values in this image.", said);
			}, Image(4, 3, (x, y) => Argb(new[] { 255, 200, 100, 0 }[x], 10, 20, 30)));
		}

		[Fact]
		public void CountAColorCountsTheToolColourAndRecountsForTheChosenAlpha()
		{
			App.Run(app => {
				string[] counts = new string[2];
				App.Answer(dlg => {
					Label count = App.Find<Label>(dlg, l => l.Name == "lblCount");
					counts[0] = count.Text;
					App.Find<NumericUpDown>(dlg, n => true).Value = 128;
					counts[1] = count.Text;
					App.Find<Button>(dlg, b => b.Text == "Close").PerformClick();
				});
				Run(app, "miInformation", "CountAColor");
				Assert.Equal(new[] { "Pixels of this color in the image: 6", "Pixels of this color in the image: 3" }, counts);
			}, Image(4, 3, (x, y) => x < 2 ? White : x == 2 ? White & 0x80FFFFFF : Gray));
		}

		/// <summary>
		/// Gives every modal form that is open to answer, every 50 ms, until the timer is disposed.
		/// </summary>
		static Timer Answering(Action<Form> answer)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate {
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
					answer(f);
			};
			timer.Start();
			return timer;
		}

		[Fact]
		public void ShaderModifiersEachRunOnTheRendererAndLeaveOneUndoStep()
		{
			App.Run(app => {
				uint[] before = Pixels(app);
				string opening = app.Doc.Undos.GetUndoText();
				List<string> boxes = new List<string>();
				// Takes the defaults of every options dialog; a message box means a failure.
				Timer answer = Answering(f => {
					if (f.GetType().Name == "MessageBoxForm") {
						boxes.Add(Said(f));
						f.Close();
					} else {
						f.AcceptButton.PerformClick();
					}
				});

				ToolStripMenuItem[] mods = Items(app.Get<ToolStripMenuItem>("tsmiModifiers"))
					.Where(i => i.Tag is Base.HLSLModifier && i.Tag.GetType().Assembly.GetName().Name == "MainPlugin").ToArray();
				Assert.Equal(36, mods.Length);
				foreach (ToolStripMenuItem mod in mods) {
					mod.PerformClick();
					app.Wait();
					Assert.Empty(boxes);
					Assert.Equal("Undo \"" + ((Base.Modifier)mod.Tag).Title + "\"", app.Doc.Undos.GetUndoText());
					Undo(app);
					Assert.Equal(opening, app.Doc.Undos.GetUndoText());
					Assert.Equal(before, Pixels(app));
				}
				answer.Dispose();
			}, Image(8, 6, (x, y) => Argb(255, 30 * x, 40 * y, 200)));
		}

		[Fact]
		public void ColorfadeKeepsItsColourWhenCancelledAndHsvStartsWithNoHueShift()
		{
			App.Run(app => {
				// A colour picked in a cancelled Colorfade dialog is not kept for the next run.
				App.Answer(dlg => {
					ColorDialog colours = (ColorDialog)dlg.GetType().GetField("colorDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
					Timer pick = Answering(f => {
						if (f != dlg) {
							colours.Color = Color.Red;
							App.Find<Button>(f, b => b.Text == "OK").PerformClick();
						}
					});
					App.Find<Button>(dlg, b => b.Name == "btnColor1").PerformClick();
					pick.Dispose();
					dlg.CancelButton.PerformClick();
				});
				Run(app, "tsmiModifiers", "Colorfade");
				Color shown = Color.Empty;
				App.Answer(dlg => {
					shown = App.Find<Button>(dlg, b => b.Name == "btnColor1").BackColor;
					dlg.CancelButton.PerformClick();
				});
				Run(app, "tsmiModifiers", "Colorfade");
				Assert.Equal(Black, (uint)shown.ToArgb());

				decimal hue = -1;
				App.Answer(dlg => {
					hue = App.Find<NumericUpDown>(dlg, n => n.Name == "nudHue").Value;
					dlg.AcceptButton.PerformClick();
				});
				Run(app, "tsmiModifiers", "HSV");
				Assert.Equal(0, hue);
			}, Image(8, 6, (x, y) => Gray));
		}

		[Fact]
		public void ShaderModifierAsksOnceForAllSelectedFrames()
		{
			App.Run(app => {
				app.Doc.SelectedImageIndices.Add(1);
				app.Doc.SelectedImageIndices.Add(2);
				int dialogs = 0;
				Timer answer = Answering(f => {
					dialogs++;
					f.AcceptButton.PerformClick();
				});
				Run(app, "tsmiModifiers", "SimpleBlur");
				answer.Dispose();
				Assert.Equal(1, dialogs);
			}, Stripes(), Stripes(), Stripes());
		}
	}
}
