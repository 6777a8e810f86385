/*
 * End-to-end tests that start the whole application through App.Run, passing bitmaps as the files
 * to open. Each scenario drives MainForm by clicking menu items by name, sending mouse events, and
 * queueing answers for the dialogs that will appear. It then checks the Document's images,
 * selection mask, mode, undo stack and any saved file. Helpers build solid-colour bitmaps,
 * expected pixel arrays and a managed copy of the selection mask.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NORDENEX.Tests
{
	/// <summary>
	/// The program as it starts: each test runs one scenario through MainForm (see App).
	/// </summary>
	public class MainFormTests
	{
		/// <summary>
		/// ToArgb returns int, and these values are cast to uint so they compare directly with
		/// App.Pixels results.
		/// </summary>
		static readonly uint Red = (uint)Color.Red.ToArgb(), Blue = (uint)Color.Blue.ToArgb();

		static Bitmap Image(int w, int h, Color c)
		{
			Bitmap b = new Bitmap(w, h);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					b.SetPixel(x, y, c);
			return b;
		}

		static uint[] Fill(int count, uint color)
		{
			return Enumerable.Repeat(color, count).ToArray();
		}

		/// <summary>
		/// Mask copies one byte per canvas pixel from Selection.Bytes into a managed array, so
		/// xUnit can compare it with an expected array.
		/// </summary>
		static unsafe byte[] Mask(Document doc)
		{
			byte[] a = new byte[doc.Selection.CanvasWidth * doc.Selection.CanvasHeight];
			for (int i = 0; i < a.Length; i++)
				a[i] = doc.Selection.Bytes[i];
			return a;
		}

		[Fact]
		public void FilesGivenAsArgumentsFillTheImageList()
		{
			// The scenario runs after the bitmaps passed after the lambda have been opened as
			// images 0 and 1.
			App.Run(app => {
				Document doc = app.Doc;
				Assert.Equal(2, doc.Images.Count);
				Assert.Equal(new Size(3, 2), doc.Images.GetSize(0));
				Assert.Equal(new Size(5, 4), doc.Images.GetSize(1));
				Assert.Equal(Fill(6, Red), App.Pixels(doc.Images, 0));
				Assert.Equal(Fill(20, Blue), App.Pixels(doc.Images, 1));
				Assert.Equal(0, doc.FirstSelectedIndex);

				// Opening is one undo step.
				app.Click("tsmiEdit", "tsmiUndo");
				Assert.Equal(0, doc.Images.Count);
			}, Image(3, 2, Color.Red), Image(5, 4, Color.Blue));
		}

		[Fact]
		public void ModifierFromTheMenuChangesTheImageAndUndoRestoresIt()
		{
			App.Run(app => {
				uint clear = (uint)Color.FromArgb(100, 10, 20, 30).ToArgb();
				Assert.Equal(Fill(12, clear), App.Pixels(app.Doc.Images, 0));

				app.Click("tsmiModifiers", "alphaToolStripMenuItem", "tsmiMakeOpaque");
				// Only the alpha bits change: 100 becomes 0xFF, and the RGB of 10, 20, 30 is kept.
				Assert.Equal(Fill(12, clear | 0xFF000000), App.Pixels(app.Doc.Images, 0));

				app.Click("tsmiEdit", "tsmiUndo");
				Assert.Equal(Fill(12, clear), App.Pixels(app.Doc.Images, 0));
			}, Image(4, 3, Color.FromArgb(100, 10, 20, 30)));
		}

		/// <summary>
		/// Picks Layers in the working mode box, as the user does.
		/// </summary>
		static void Layers(App app)
		{
			ComboBox mode = app.Get<ToolStripComboBox>("tscbWorkingMode").ComboBox;
			// Index 1 of the mode box is Layers. The drop-down is opened and closed, and DoEvents
			// runs the queued messages before the test reads the document.
			mode.SelectedIndex = 1;
			mode.DroppedDown = true;
			mode.DroppedDown = false;
			Application.DoEvents();
		}

		[Fact]
		public void SwitchingToLayersPadsTheImagesToTheLargest()
		{
			App.Run(app => {
				Layers(app);

				Document doc = app.Doc;
				Assert.Equal(Document.eWorkingMode.Layers, doc.WorkingMode);
				Assert.Equal(new Size(5, 4), doc.Images.GetSize(0));
				Assert.Equal(new Size(5, 4), doc.Images.GetSize(1));
				uint[] padded = App.Pixels(doc.Images, 0);
				// The 3x2 red image grows to 5x4, with padding at the right and bottom. Each of
				// the first two rows holds 3 red then 2 transparent pixels, and the last 10 pixels
				// are all transparent.
				Assert.Equal(new uint[] { Red, Red, Red, 0, 0, Red, Red, Red, 0, 0 }, padded.Take(10));
				Assert.Equal(Fill(10, 0), padded.Skip(10));

				// Undoing the mode switch also restores Frames mode and the original 3x2 size.
				app.Click("tsmiEdit", "tsmiUndo");
				Assert.Equal(Document.eWorkingMode.Frames, doc.WorkingMode);
				Assert.Equal(Fill(6, Red), App.Pixels(doc.Images, 0));
			}, Image(3, 2, Color.Red), Image(5, 4, Color.Blue));
		}

		[Fact]
		public void AddNewLayerInsertsABlankLayerOnTopThatUndoRemoves()
		{
			App.Run(app => {
				Layers(app);

				// The Images window's Add button shows "Add new layer" in Layers mode.
				ToolStripDropDownItem tsbAdd = (ToolStripDropDownItem)App.Find<ToolStrip>(app.Get<Form>("m_lf"), t => true).Items["tsbAdd"];
				tsbAdd.ShowDropDown();
				ToolStripItem add = tsbAdd.DropDownItems["tsmiAddLayer"];
				Assert.True(add.Available);
				add.PerformClick();
				Document doc = app.Doc;
				Assert.Equal(3, doc.Images.Count);
				// The new blank 5x4 layer takes index 0, pushing the red and blue images to 1 and
				// 2.
				Assert.Equal(Fill(20, 0), App.Pixels(doc.Images, 0));

				app.Click("tsmiEdit", "tsmiUndo");
				Assert.Equal(2, doc.Images.Count);
				Assert.Equal(Red, App.Pixels(doc.Images, 0)[0]);
				Assert.Equal(Fill(20, Blue), App.Pixels(doc.Images, 1));
			}, Image(3, 2, Color.Red), Image(5, 4, Color.Blue));
		}

		[Fact]
		public void SaveAsWritesAGifThatLoadsBackAndACancelledSaveKeepsTheDocumentModified()
		{
			App.Run(app => {
				// The answer for the save dialog is queued before the menu click that shows it.
				// That answer types the path into the editable combo box, queues any options
				// answer for the next dialog, and presses Save.
				Action<string, Action<Form>> saveAs = (file, options) => {
					App.Answer(dlg => {
						App.Find<ComboBox>(dlg, c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = file;
						if (options != null)
							App.Answer(options);
						App.Find<Button>(dlg, b => b.Text == "Save").PerformClick();
					});
					app.Click("fileToolStripMenuItem", "tsmiSaveAs");
				};
				// Cancelling the ANI options writes nothing and leaves the changes unsaved.
				string ani = Path.Combine(Application.StartupPath, "saved.ani");
				app.Doc.Modified = true;
				saveAs(ani, options => options.CancelButton.PerformClick());
				Assert.False(File.Exists(ani));
				Assert.True(app.Doc.Modified);

				string path = Path.Combine(Application.StartupPath, "saved.gif");
				saveAs(path, null);
				Assert.False(app.Doc.Modified);
				// The GIF is read back into a fresh ImageList and must hold both 4x3 frames with
				// their colours.
				ImageList back = new ImageList(new Size(1024, 1024));
				Assert.Equal(NORDENEXReturnCode.Success, back.LoadFromFile(path));
				Assert.Equal(2, back.Count);
				Assert.Equal(Fill(12, Red), App.Pixels(back, 0));
				Assert.Equal(Fill(12, Blue), App.Pixels(back, 1));
			}, Image(4, 3, Color.Red), Image(4, 3, Color.Blue));
		}

		[Fact]
		public void SelectorsFromTheSelectionMenuChangeTheSelection()
		{
			App.Run(app => {
				// An empty selection means the whole image is selected.
				Assert.True(app.Doc.Selection.IsEmpty);

				// Inverting an empty selection, which stands for everything, yields an all-zero
				// mask.
				app.Click("toolStripMenuItem1", "tsmiInvertSelection");
				Assert.Equal(new byte[12], Mask(app.Doc));

				app.Click("toolStripMenuItem1", "tsmiSelectAll");
				Assert.Equal(Enumerable.Repeat((byte)255, 12), Mask(app.Doc));

				// Undo returns the mask to the zeros left by the inversion, so each selector is
				// its own undo step.
				app.Click("tsmiEdit", "tsmiUndo");
				Assert.Equal(new byte[12], Mask(app.Doc));
			}, Image(4, 3, Color.Red));
		}

		[Fact]
		public void PencilStrokeOnTheRenderPanelPaintsPixels()
		{
			App.Run(app => {
				// The pencil button is found by the type name of its Tag.
				ToolStripItem pencil = app.Get<ToolStrip>("ToolsStrip").Items.Cast<ToolStripItem>().First(b => b.Tag != null && b.Tag.GetType().Name == "Pencil");
				pencil.PerformClick();
				Control panel = app.Get<Panel>("RenderPanel");
				RectangleF area = (RectangleF)App.Call(app.Form, "GetWorkingArea");
				// The stroke runs from x - 10 to x + 10 across the middle of the working area. The
				// 21 inked pixels are 20 steps plus the starting pixel.
				int x = (int)(area.Width / 2), y = (int)(area.Height / 2);
				App.Call(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x - 10, y, 0));
				App.Call(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x + 10, y, 0));
				App.Call(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x + 10, y, 0));

				uint gray = (uint)Color.Gray.ToArgb(), ink = app.Doc.ToolColors[0];
				// The ink colour must differ from the grey background, or the two pixel counts
				// could not be told apart.
				Assert.NotEqual(gray, ink);
				uint[] px = App.Pixels(app.Doc.Images, 0);
				Assert.Equal(21, px.Count(p => p == ink));
				Assert.Equal(40 * 30 - 21, px.Count(p => p == gray));
			}, Image(40, 30, Color.Gray));
		}

		[Fact]
		public void CancelledRenderingModifierLeavesEverySelectedFrame()
		{
			App.Run(app => {
				Document doc = app.Doc;
				doc.SelectedImageIndices.Add(1);
				doc.SelectedImageIndices.Add(2);
				// With frames 1 and 2 added to the selection, all three frames are selected. The
				// undo text is recorded so the test can show that cancelling adds no step.
				string opening = doc.Undos.GetUndoText();
				App.Answer(f => f.CancelButton.PerformClick());
				app.Click("tsmi3DGraph");
				Assert.Equal(opening, doc.Undos.GetUndoText());
				for (int i = 0; i < 3; i++)
					Assert.Equal(Fill(6, Red), App.Pixels(doc.Images, i));
			}, Image(3, 2, Color.Red), Image(3, 2, Color.Red), Image(3, 2, Color.Red));
		}
	}
}
