/*
 * Tests a Document's image list through its file formats and its edge cases: saving and reloading
 * the program's own format and animated GIF, loading PNG and paletted bitmaps, scaling to a size
 * limit, keyboard selection in the image list control, and the return codes for bad files and bad
 * indices. Each test instance gets its own temporary folder, which Dispose deletes with its
 * contents. Images are built and compared through the statically imported DocTest helpers NewDoc,
 * Add and Pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static NORDENEX.Tests.DocTest;

namespace NORDENEX.Tests
{
	public class DocumentTests : IDisposable
	{
		/// <summary>
		/// A GUID in the folder name keeps test instances that run in parallel from sharing files.
		/// </summary>
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "nordenex-tests-" + Guid.NewGuid().ToString("N"));

		public DocumentTests()
		{
			Directory.CreateDirectory(m_dir);
		}

		public void Dispose()
		{
			Directory.Delete(m_dir, true);
		}

		string FilePath(string name)
		{
			return Path.Combine(m_dir, name);
		}

		[Fact]
		public void NordenexFileKeepsImagesNamesAndSizes()
		{
			Document doc = NewDoc(3, 2);
			// The two images differ in size and include a fully transparent pixel, so a reload
			// that assumed one size or dropped alpha would fail.
			Add(doc, 3, 2, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0x00000000, 0xFFFFFFFF, 0xFF123456);
			Add(doc, 1, 2, 0xFF010203, 0xFF040506);
			doc.Images.SetName(0, "first");
			string file = FilePath("doc.nordenex");
			Assert.Equal(NORDENEXReturnCode.Success, doc.Images.SaveNORDENEX(file));

			Document loaded = NewDoc(3, 2);
			Assert.Equal(NORDENEXReturnCode.Success, loaded.Images.LoadFromFile(file));
			Assert.Equal(2, loaded.Images.Count);
			Assert.Equal("first", loaded.Images.GetName(0));
			// Only image 0 was named, so image 1 must come back with no name, whether null or
			// empty.
			Assert.True(string.IsNullOrEmpty(loaded.Images.GetName(1)));
			for (int i = 0; i < 2; i++)
			{
				Assert.Equal(doc.Images.GetSize(i), loaded.Images.GetSize(i));
				Assert.Equal(Pixels(doc, i), Pixels(loaded, i));
			}
		}

		[Fact]
		public void AnimatedGifKeepsFramesAndDelays()
		{
			Document doc = NewDoc(2, 2);
			Add(doc, 2, 2, 0xFFFF0000, 0xFF00FF00, 0xFF0000FF, 0xFFFFFFFF);
			Add(doc, 2, 2, 0xFF000000, 0xFFFF0000, 0xFFFF0000, 0xFF00FF00);
			Add(doc, 2, 2, 0xFFFFFFFF, 0xFFFFFFFF, 0xFF0000FF, 0xFF000000);
			// GIF stores frame delays in hundredths of a second, so delays that are multiples of
			// 10 ms can come back exactly.
			int[] delays = { 100, 250, 40 };
			// The frames are opaque and use few colours, so a GIF palette of at most 256 entries
			// holds them without loss.
			for (int i = 0; i < 3; i++)
				doc.Images.SetFrameDelayMS(i, delays[i]);
			string file = FilePath("anim.gif");
			Assert.Equal(NORDENEXReturnCode.Success, doc.Images.SaveAniGIF(file));

			Document loaded = NewDoc(2, 2);
			Assert.Equal(NORDENEXReturnCode.Success, loaded.Images.LoadFromFile(file));
			Assert.Equal(3, loaded.Images.Count);
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(delays[i], loaded.Images.GetFrameDelayMS(i));
				Assert.Equal(Pixels(doc, i), Pixels(loaded, i));
			}
		}

		[Fact]
		public void PngIsLoadedThroughGdiPlus()
		{
			string file = FilePath("pic.png");
			using (Bitmap bmp = new Bitmap(2, 1, PixelFormat.Format32bppArgb))
			{
				bmp.SetPixel(0, 0, Color.FromArgb(255, 10, 20, 30));
				bmp.SetPixel(1, 0, Color.FromArgb(0, 0, 0, 0));
				bmp.Save(file, ImageFormat.Png);
			}

			Document doc = NewDoc(2, 1);
			Assert.Equal(NORDENEXReturnCode.Success, doc.Images.LoadFromFile(file));
			// Colour (255, 10, 20, 30) packs as 0xFF0A141E: alpha, red, green, blue from the top
			// byte down.
			Assert.Equal(new uint[] { 0xFF0A141E, 0x00000000 }, Pixels(doc, 0));
			// Loading records the path the image came from.
			Assert.Equal(file, doc.Images.GetFileName(0));
		}

		[Fact]
		public unsafe void PalettedBitmapKeepsItsColours()
		{
			using (Bitmap bmp = new Bitmap(2, 1, PixelFormat.Format8bppIndexed))
			{
				ColorPalette pal = bmp.Palette;
				pal.Entries[0] = Color.FromArgb(255, 255, 0, 0);
				pal.Entries[1] = Color.FromArgb(255, 0, 0, 255);
				bmp.Palette = pal;
				BitmapData data = bmp.LockBits(new Rectangle(0, 0, 2, 1), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
				((byte*)data.Scan0)[1] = 1;
				bmp.UnlockBits(data);

				Document doc = NewDoc(2, 1);
				Assert.Equal(NORDENEXReturnCode.Success, doc.Images.AddBitmap(bmp, "pal.png"));
				Assert.Equal(new uint[] { 0xFFFF0000, 0xFF0000FF }, Pixels(doc, 0));
			}
		}

		[Fact]
		public void MaximumSizeScalesDownOrIsNoLimit()
		{
			ImageList wide = new ImageList(new Size(100, 10));
			using (Bitmap bmp = new Bitmap(150, 20))
				Assert.Equal(NORDENEXReturnCode.Success, wide.AddBitmap(bmp, null));
			// The limit is 100x10, and 150x20 must shrink by the smaller of 100/150 and 10/20,
			// that is 0.5, giving 75x10 with the aspect ratio kept.
			Assert.Equal(new Size(75, 10), wide.GetSize(0));

			// Size.Empty means no limit, and each of the three ways to add an image must still
			// succeed.
			ImageList any = new ImageList(Size.Empty);
			Assert.Equal(NORDENEXReturnCode.Success, any.AddNewImage(3, 2, null, null));
			Assert.Equal(NORDENEXReturnCode.Success, any.InsertNewImage(0, 3, 2, null));
			Assert.Equal(NORDENEXReturnCode.Success, any.Insert(0, new Size(3, 2), 0, null));
			Assert.Equal(3, any.Count);
		}

		[Fact]
		public void ArrowKeyInTheImageListSelectsTheFirstImageAndTellsListeners()
		{
			Document doc = NewDoc(1, 1);
			using (Controls.ImageListControl list = new Controls.ImageListControl())
			{
				int changed = 0;
				list.SelectedIndicesChanged += () => changed++;
				list.SetActiveDocument(doc, false);
				// A key press on an empty list must select nothing.
				App.Call(list, "OnKeyDown", new KeyEventArgs(Keys.Down));
				Assert.Empty(doc.SelectedImageIndices);

				Add(doc, 1, 1, 0);
				App.Call(list, "OnKeyDown", new KeyEventArgs(Keys.Up));
				Assert.Equal(new[] { 0 }, doc.SelectedImageIndices);
				// The counter is 1, not 2, so the press on the empty list raised no change.
				Assert.Equal(1, changed);
			}
		}

		[Fact]
		public void BadInputIsReported()
		{
			// A chunk that claims more bytes than the file holds.
			string bad = FilePath("bad.nordenex");
			// The file is only 12 bytes long, far short of the chunk size it claims.
			File.WriteAllBytes(bad, new byte[] { (byte)'E', (byte)'D', (byte)'A', (byte)'T', 0xFF, 0xFF, 0, 0, 0, 0, 0, 0 });
			Document doc = NewDoc(1, 1);
			Assert.Equal(NORDENEXReturnCode.BadFile, doc.Images.LoadFromFile(bad));
			// A chunk whose size is zero, an image chunk that holds no image, an empty name value.
			foreach (string chunk in new[] { "\0\0\0\0_IMGINFO", "\x10\0\0\0PNGIMAGEjunk", "\x18\0\0\0_IMGINFO\x04\0\0\0Name\0\0\0\0" })
			{
				File.WriteAllBytes(bad, Encoding.ASCII.GetBytes("EDAT" + chunk));
				Assert.Equal(NORDENEXReturnCode.BadFile, doc.Images.LoadFromFile(bad));
			}
			// None of the bad files may leave a partly loaded image behind.
			Assert.Equal(0, doc.Images.Count);

			Assert.Equal(NORDENEXReturnCode.NoImages, doc.Images.SaveAniGIF(FilePath("none.gif")));
			Assert.Equal(NORDENEXReturnCode.NoImages, doc.Images.SaveMergedImage(FilePath("none.png")));

			Add(doc, 1, 1, 0xFF000000);
			// With one image, index 1 is out of range; a negative index is rejected by Swap; and
			// the only image has nothing below it to merge into.
			Assert.Equal(NORDENEXReturnCode.InvalidIndex, doc.Images.Delete(1));
			Assert.Equal(NORDENEXReturnCode.InvalidIndex, doc.Images.Swap(0, -1));
			Assert.Equal(NORDENEXReturnCode.InvalidIndex, doc.Images.MergeDownStandard(0));
			// The rejected calls must leave the list unchanged.
			Assert.Equal(1, doc.Images.Count);
		}
	}
}
