using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NORDENEX.Tests
{
	/// <summary>
	/// MainPlugin.dll as the program joins it: LoadPlugins registers its CPU and document
	/// modifiers and file types, and each test uses them through the menus (see App).
	/// </summary>
	public class PluginModifierTests
	{
		/// <summary>
		/// A bitmap w pixels wide from ARGB values, row by row.
		/// </summary>
		static Bitmap Bmp(int w, params uint[] argb)
		{
			Bitmap b = new Bitmap(w, argb.Length / w);
			for (int i = 0; i < argb.Length; i++)
				b.SetPixel(i % w, i / w, Color.FromArgb((int)argb[i]));
			return b;
		}

		static uint[] Px(App app, int index)
		{
			return App.Pixels(app.Doc.Images, index);
		}

		static Size Size(App app, int index)
		{
			return app.Doc.Images.GetSize(index);
		}

		static void Undo(App app)
		{
			app.Click("tsmiEdit", "tsmiUndo");
		}

		/// <summary>
		/// Clicks the menu item LoadPlugins made for the plug-in class of that name.
		/// </summary>
		static void Apply(App app, string type)
		{
			ToolStripMenuItem item = Item(app.Get<ToolStripMenuItem>("tsmiModifiers"), type);
			Assert.True(item != null, type + " has no menu item");
			var path = new List<ToolStripMenuItem>();
			for (ToolStripItem p = item.OwnerItem; p != null; p = p.OwnerItem)
				path.Insert(0, (ToolStripMenuItem)p);
			foreach (ToolStripMenuItem p in path)
				p.ShowDropDown();
			item.PerformClick();
			app.Wait();
		}

		static ToolStripMenuItem Item(ToolStripMenuItem menu, string type)
		{
			foreach (ToolStripMenuItem m in menu.DropDownItems.OfType<ToolStripMenuItem>()) {
				ToolStripMenuItem found = m.Tag != null && m.Tag.GetType().Name == type ? m : Item(m, type);
				if (found != null)
					return found;
			}
			return null;
		}

		static string InApp(string name)
		{
			return Path.Combine(Application.StartupPath, name);
		}

		/// <summary>
		/// Types the path into the file dialog that the File menu item opens and accepts it;
		/// then gives the next modal form, if any, to answer.
		/// </summary>
		static void FileDialog(App app, string menuItem, string path, Action<Form> then = null)
		{
			App.Answer(dlg => {
				App.Find<ComboBox>(dlg, c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
				App.Find<Button>(dlg, b => b.Text == "Save" || b.Text == "Open").PerformClick();
				if (then != null)
					App.Answer(then);
			});
			app.Click("fileToolStripMenuItem", menuItem);
		}

		static void SaveAs(App app, string path)
		{
			FileDialog(app, "tsmiSaveAs", path);
		}

		/// <summary>
		/// The dialog is set to list only .nordenex files: Mono's dialog can deadlock on closing
		/// while it still makes thumbnails of the images it lists.
		/// </summary>
		static void Open(App app, string path, Action<Form> then = null)
		{
			app.Get<OpenFileDialog>("OpenDlg").FilterIndex = 2;
			FileDialog(app, "tsmiOpenInto", path, then);
		}

		/// <summary>
		/// Opens a file that must be refused: the plug-in's loader shows a message, which is
		/// answered, and no image is added. Returns the message's caption.
		/// </summary>
		static string Refused(App app, string name, byte[] bytes)
		{
			File.WriteAllBytes(InApp(name), bytes);
			int count = app.Doc.Images.Count;
			string caption = null;
			Open(app, InApp(name), box => {
				caption = box.Text;
				App.Find<Button>(box, b => b.Text == "OK").PerformClick();
			});
			Assert.Equal(count, app.Doc.Images.Count);
			Assert.NotNull(caption);
			return caption;
		}

		[Fact]
		public void InvertFlipsTheColoursButKeepsAlpha()
		{
			App.Run(app => {
				Apply(app, "Invert");
				Assert.Equal(new uint[] { 0x80EFDFCF, 0xFFFF00FF }, Px(app, 0));
				Undo(app);
				Assert.Equal(new uint[] { 0x80102030, 0xFF00FF00 }, Px(app, 0));
			}, Bmp(2, 0x80102030, 0xFF00FF00));
		}

		[Fact]
		public void RotateTurnsTheImageAQuarterEitherWay()
		{
			App.Run(app => {
				Apply(app, "CW90");
				Assert.Equal(new Size(2, 3), Size(app, 0));
				Assert.Equal(new uint[] { 0xFF000004, 0xFF000001, 0xFF000005, 0xFF000002, 0xFF000006, 0xFF000003 }, Px(app, 0));
				Undo(app);
				Apply(app, "CCW90");
				Assert.Equal(new uint[] { 0xFF000003, 0xFF000006, 0xFF000002, 0xFF000005, 0xFF000001, 0xFF000004 }, Px(app, 0));
				Undo(app);
				Assert.Equal(new Size(3, 2), Size(app, 0));
				Assert.Equal(new uint[] { 0xFF000001, 0xFF000002, 0xFF000003, 0xFF000004, 0xFF000005, 0xFF000006 }, Px(app, 0));
			}, Bmp(3, 0xFF000001, 0xFF000002, 0xFF000003, 0xFF000004, 0xFF000005, 0xFF000006));
		}

		[Fact]
		public void ResizeModifiersScaleTheImage()
		{
			App.Run(app => {
				var sizes = new[] { Tuple.Create("NORDENEXModResize50", 4, 2), Tuple.Create("NORDENEXModResize75", 6, 3), Tuple.Create("NORDENEXModResize200Stretch", 16, 8) };
				foreach (var s in sizes) {
					Apply(app, s.Item1);
					Assert.Equal(new Size(s.Item2, s.Item3), Size(app, 0));
					Assert.All(Px(app, 0), p => Assert.Equal(0xFF336699, p));
					Undo(app);
					Assert.Equal(new Size(8, 4), Size(app, 0));
				}
			}, Bmp(8, Enumerable.Repeat(0xFF336699u, 32).ToArray()));
		}

		[Fact]
		public void AutoCropKeepsTheOpaqueBoxAroundTheCentre()
		{
			App.Run(app => {
				Apply(app, "AutoCropNoTransparent");
				Assert.Equal(new Size(4, 3), Size(app, 0));
				Assert.Equal(Enumerable.Range(1, 12).Select(i => 0xFF000000 | (uint)i), Px(app, 0));
				Undo(app);
				Assert.Equal(new Size(6, 5), Size(app, 0));

				// A clear centre pixel: nothing to crop around, the image stays.
				app.Doc.SelectedImageIndices.Add(1);
				app.Doc.SelectedImageIndices.Remove(0);
				uint[] before = Px(app, 1);
				Apply(app, "AutoCropNoTransparent");
				Assert.Equal(before, Px(app, 1));
			}, Bmp(6,
				0, 0, 0, 0, 0, 0,
				0, 0xFF000001, 0xFF000002, 0xFF000003, 0xFF000004, 0xFFFFFFFF,
				0, 0xFF000005, 0xFF000006, 0xFF000007, 0xFF000008, 0xFFFFFFFF,
				0, 0xFF000009, 0xFF00000A, 0xFF00000B, 0xFF00000C, 0,
				0, 0, 0, 0, 0, 0), Bmp(3, 0xFF000001, 0, 0xFF000001));
		}

		[Fact]
		public void BinaryAlphaDithersAlphaToOpaqueOrClear()
		{
			App.Run(app => {
				Apply(app, "BinaryAlpha");
				// 100 rounds to 0 and its error (+100 * 7/16) lifts the next 100 over 128.
				Assert.Equal(new uint[] { 0x00102030, 0xFF405060 }, Px(app, 0));
				Undo(app);
				Assert.Equal(new uint[] { 0x64102030, 0x64405060 }, Px(app, 0));
			}, Bmp(2, 0x64102030, 0x64405060));
		}

		[Fact]
		public void BumpToNormTurnsHeightsIntoNormals()
		{
			App.Run(app => {
				Apply(app, "BumpToNorm");
				// Edges wrap: x0 sees the peak on its left, x1 on its right, x2 is flat.
				Assert.Equal(new uint[] { 0xFFFB7F9E, 0xFF037F9E, 0xFF7F7FFF }, Px(app, 0));
				Undo(app);
				Assert.Equal(new uint[] { 0xFF000000, 0xFF000000, 0xFFFFFFFF }, Px(app, 0));
			}, Bmp(3, 0xFF000000, 0xFF000000, 0xFFFFFFFF));
		}

		[Fact]
		public void GrayscaleModifiersSpreadOneValueOverTheChannels()
		{
			App.Run(app => {
				var grays = new[] { Tuple.Create("GrayscaleAvg3", 0x80707070u), Tuple.Create("GrayscaleGreenChannel", 0x80606060u), Tuple.Create("GrayscaleRedChannel", 0x80303030u) };
				foreach (var g in grays) {
					Apply(app, g.Item1);
					Assert.Equal(new uint[] { g.Item2 }, Px(app, 0));
					Undo(app);
					Assert.Equal(new uint[] { 0x803060C0 }, Px(app, 0));
				}
			}, Bmp(1, 0x803060C0));
		}

		[Fact]
		public void HueBurnPutsTheSecondImagesHueOnTheFirst()
		{
			App.Run(app => {
				uint[] first = Px(app, 0), second = Px(app, 1);
				App.Answer(box => App.Find<Button>(box, b => b.Text == "OK").PerformClick());
				Apply(app, "HueBurn");
				Assert.Equal(first, Px(app, 0));

				app.Doc.SelectedImageIndices.Add(0);
				app.Doc.SelectedImageIndices.Add(1);
				Apply(app, "HueBurn");
				// Grey pixels on either side stay as they are.
				Assert.Equal(new uint[] { 0x800000FF, 0xFF00FF00, 0xFF808080 }, Px(app, 0));
				Assert.Equal(second, Px(app, 1));
				Undo(app);
				Assert.Equal(first, Px(app, 0));
			}, Bmp(3, 0x80FF0000, 0xFF00FF00, 0xFF808080), Bmp(3, 0xFF0000FF, 0xFF404040, 0xFF00FF00));
		}

		[Fact]
		public void TgaSavesRunLengthEncodedAndLoadsBack()
		{
			App.Run(app => {
				SaveAs(app, InApp("a.tga"));
				byte[] header = { 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 4, 0, 2, 0, 32, 0x28 };
				byte[] packets = { 0x81, 1, 2, 3, 0x80, 0x01, 4, 5, 6, 0xFF, 7, 8, 9, 0xFF, 0x83, 0, 0, 0xFF, 0xFF };
				Assert.Equal(header.Concat(packets), File.ReadAllBytes(InApp("a.tga")));
				Open(app, InApp("a.tga"));
				Assert.Equal(Px(app, 0), Px(app, 1));

				// 24 bits, uncompressed, bottom row first.
				File.WriteAllBytes(InApp("b.tga"), new byte[] { 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 2, 0, 24, 0, 1, 2, 3, 4, 5, 6 });
				Open(app, InApp("b.tga"));
				Assert.Equal(new uint[] { 0xFF060504, 0xFF030201 }, Px(app, 2));

				Refused(app, "bad.tga", new byte[] { 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 8, 0, 0 });
			}, Bmp(4, 0x80030201, 0x80030201, 0xFF060504, 0xFF090807, 0xFFFF0000, 0xFFFF0000, 0xFFFF0000, 0xFFFF0000));
		}

		[Fact]
		public void Csv2WritesPixelTextAndLoadsBack()
		{
			App.Run(app => {
				SaveAs(app, InApp("a.csv"));
				Assert.Equal(new[] { "2,1", "16,32,48,128,0,255,0,255" }, File.ReadAllLines(InApp("a.csv")));
				Open(app, InApp("a.csv"));
				Assert.Equal(Px(app, 0), Px(app, 1));
				Refused(app, "bad.csv", System.Text.Encoding.ASCII.GetBytes("2,1\n1,2,x,4,5,6,7,8\n"));
			}, Bmp(2, 0x80102030, 0xFF00FF00));
		}

		[Fact]
		public void RawExportWritesBgraBytes()
		{
			App.Run(app => {
				SaveAs(app, InApp("a.raw"));
				Assert.Equal(new byte[] { 0x30, 0x20, 0x10, 0x80, 0, 0xFF, 0, 0xFF }, File.ReadAllBytes(InApp("a.raw")));
			}, Bmp(2, 0x80102030, 0xFF00FF00));
		}

		/// <summary>
		/// Every image goes out as a 32x32 frame with its delay and the hot spot from the options
		/// dialog; opening gives the frames and delays back.
		/// </summary>
		[Fact]
		public void AniSavesEveryFrameAsACursorAndLoadsBack()
		{
			App.Run(app => {
				app.Doc.Images.SetFrameDelayMS(1, 50);
				FileDialog(app, "tsmiSaveAs", InApp("a.ani"), opts => {
					App.Find<NumericUpDown>(opts, n => n.Name == "nudX").Value = 5;
					App.Find<NumericUpDown>(opts, n => n.Name == "nudY").Value = 7;
					App.Find<Button>(opts, b => b.Text == "OK").PerformClick();
				});
				byte[] file = File.ReadAllBytes(InApp("a.ani"));
				Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(file, 0, 4));
				Assert.Equal("ACON", System.Text.Encoding.ASCII.GetString(file, 8, 4));
				int icon = System.Text.Encoding.ASCII.GetString(file).IndexOf("icon");
				Assert.Equal(new byte[] { 5, 0, 7, 0 }, file.Skip(icon + 8 + 10).Take(4));

				Open(app, InApp("a.ani"));
				Assert.Equal(4, app.Doc.Images.Count);
				for (int i = 0; i < 2; i++) {
					Assert.Equal(new Size(32, 32), Size(app, i + 2));
					uint[] small = Px(app, i), big = Px(app, i + 2);
					Assert.Equal(Enumerable.Range(0, 32 * 32).Select(p => small[p / 32 / 2 * 16 + p % 32 / 2]), big);
				}
				Assert.Equal(100, app.Doc.Images.GetFrameDelayMS(2));
				Assert.Equal(50, app.Doc.Images.GetFrameDelayMS(3));

				Assert.Equal("Invalid Animated Cursor", Refused(app, "bad.ani", System.Text.Encoding.ASCII.GetBytes("RIFF\x04\0\0\0WAVE")));
			}, Halves(0xFFFF0000, 0x800000FF), Halves(0xFF00FF00, 0xFFFFFFFF));
		}

		/// <summary>
		/// The plug-in as the program holds it: a cancelled options dialog is reported and writes
		/// nothing, and a silent load refuses an icon chunk that holds no icon without a message.
		/// </summary>
		[Fact]
		public void AniReportsACancelledSaveAndLoadsSilently()
		{
			App.Run(app => {
				Base.FileType ani = (Base.FileType)App.Call(app.Form, "FindPluginThatSaves", ".ani");
				App.Answer(opts => App.Find<Button>(opts, b => b.Text == "Cancel").PerformClick());
				Assert.Equal(NORDENEXReturnCode.ActionCanceled, ani.SaveToFile(InApp("a.ani"), app.Doc, app.Form, Base.FileType.LoadSaveFlags.None, -1));
				Assert.False(File.Exists(InApp("a.ani")));

				File.WriteAllBytes(InApp("bad.ani"), System.Text.Encoding.ASCII.GetBytes("RIFF\x12\0\0\0ACONicon\x06\0\0\0\x01\0\x01\0\0\0"));
				Assert.Empty(DocTest.MessagesOf(() => ani.LoadFromFile(InApp("bad.ani"), app.Doc, app.Form, Base.FileType.LoadSaveFlags.NoPrompt)));
				Assert.Equal(1, app.Doc.Images.Count);
			}, Halves(0xFFFF0000, 0x800000FF));
		}

		/// <summary>
		/// 16x16, the top half one colour and the bottom half another.
		/// </summary>
		static Bitmap Halves(uint top, uint bottom)
		{
			return Bmp(16, Enumerable.Range(0, 256).Select(i => i < 128 ? top : bottom).ToArray());
		}

		/// <summary>
		/// The types that go through GDI+: saving writes the format's signature, the program opens
		/// the file back (JPEG within 48 per channel: lossy, yet the quadrants are 96 apart), and
		/// the plug-in's loader refuses a broken one.
		/// </summary>
		[Fact]
		public void GdiPlusTypesSaveAndLoadBack()
		{
			App.Run(app => {
				var types = new[] { Tuple.Create(".png", "89-50-4E-47", 0), Tuple.Create(".bmp", "42-4D", 0), Tuple.Create(".jpg", "FF-D8", 48) };
				int n = 1;
				foreach (var t in types) {
					SaveAs(app, InApp("a" + t.Item1));
					Assert.StartsWith(t.Item2, BitConverter.ToString(File.ReadAllBytes(InApp("a" + t.Item1))));
					Open(app, InApp("a" + t.Item1));
					Assert.Equal(++n, app.Doc.Images.Count);
					int worst = Px(app, 0).Zip(Px(app, n - 1), (a, b) => Enumerable.Range(0, 4).Max(c => Math.Abs((int)(a >> 8 * c & 0xFF) - (int)(b >> 8 * c & 0xFF)))).Max();
					Assert.True(worst <= t.Item3, t.Item1 + " comes back off by " + worst);
					Refused(app, "bad" + t.Item1, new byte[] { 1, 2, 3 });
				}
			}, Bmp(16, Enumerable.Range(0, 256).Select(i => new uint[] { 0xFFA04040, 0xFF40A040, 0xFF4040A0, 0xFFA0A040 }[i / 128 * 2 + i % 16 / 8]).ToArray()));
		}
	}
}
