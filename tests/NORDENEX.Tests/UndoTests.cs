/*
 * Records one undo item of each kind against a small document, then changes the document. Each
 * test then runs the undo and checks what came back, reading pixels as 32-bit ARGB values.
 */
using System.Drawing;
using NORDENEX.Undos;
using Xunit;
using static NORDENEX.Tests.DocTest;

namespace NORDENEX.Tests
{
	public class UndoTests
	{
		const uint R = 0xFFFF0000, G = 0xFF00FF00, B = 0xFF0000FF, W = 0xFFFFFFFF;

		/// <summary>
		/// Add sits between BeginUndoAdd and EndUndoAdd, so the item is stored as one step.
		/// </summary>
		static void Step(Document doc, Base.UndoItem item)
		{
			doc.BeginUndoAdd();
			doc.Undos.Add(item);
			doc.EndUndoAdd();
		}

		static unsafe void Fill(Document doc, int i, uint color)
		{
			int w, h;
			uint* p = doc.Images.GetDataPointer(i, out w, out h);
			for (int k = 0; k < w * h; k++)
				p[k] = color;
		}

		[Fact]
		public unsafe void ReplaceRectangleRestoresItsClippedRectangle()
		{
			Document doc = NewDoc(3, 2);
			Add(doc, 3, 2, R, G, B, B, G, R);
			// The rectangle (1,0,5,5) clipped to the 3x2 image is (1,0,2,2). Undo therefore
			// restores columns 1 and 2, and column 0 keeps the white fill.
			Step(doc, new ReplaceRectangle("Undo", 0, doc.Images.GetDataPointer(0), 3, 2, new Rectangle(1, 0, 5, 5)));
			Fill(doc, 0, W);

			doc.Undos.Execute(doc);
			Assert.Equal(new[] { W, G, B, W, G, R }, Pixels(doc, 0));
		}

		[Fact]
		public void ReverseImageOrderPutsTheOrderBack()
		{
			Document doc = NewDoc(1, 1);
			Add(doc, 1, 1, R);
			Add(doc, 1, 1, G);
			Add(doc, 1, 1, B);
			Step(doc, new ReverseImageOrder("Undo"));
			// The list is reversed by hand after recording, so undo must reverse it back, putting
			// R first and B last.
			doc.Images.ReverseList();

			doc.Undos.Execute(doc);
			Assert.Equal(new[] { R }, Pixels(doc, 0));
			Assert.Equal(new[] { B }, Pixels(doc, 2));
		}

		[Fact]
		public void CustomCallbackGetsItsUserData()
		{
			object got = null;
			Document doc = NewDoc(1, 1);
			Step(doc, new CustomCallback("Undo", o => got = ((CustomCallback)o).UserData, "data"));

			doc.Undos.Execute(doc);
			Assert.Equal("data", got);
		}

		[Theory]
		[InlineData(new byte[] { 9, 255, 0, 3 })]
		[InlineData(null)]
		public void UncompressedRestoreSelectionPutsTheMaskBack(byte[] mask)
		{
			Document doc = NewDoc(2, 2);
			if (mask != null)
				SetMask(doc, mask);
			Step(doc, new RestoreSelection("Undo", doc));
			// A different selection replaces the recorded one. With no starting mask, the restored
			// selection is empty and reads back as all 255.
			doc.Selection = new NORDENEXSelection(1, 1);
			SetMask(doc, 1);

			doc.Undos.Execute(doc);
			Assert.Equal(mask == null, doc.Selection.IsEmpty);
			Assert.Equal(mask ?? new byte[] { 255, 255, 255, 255 }, Mask(doc));
		}

		[Fact]
		public void MemoryLimitDropsTheOldestStep()
		{
			Document doc = NewDoc(4, 4);
			Add(doc, 4, 4, new uint[16]);
			// A 4x4 image of 32-bit pixels is 64 bytes, so one saved copy fits under 100 but two
			// do not. The older step is dropped.
			doc.Undos.MaxMemUsage = 100;
			Step(doc, new ReplaceImage("Undo 1", doc, 0, false));
			Fill(doc, 0, R);
			Step(doc, new ReplaceImage("Undo 2", doc, 0, false));
			Fill(doc, 0, G);

			Assert.Equal("Undo 2", doc.Undos.GetUndoText());
			doc.Undos.Execute(doc);
			Assert.Equal(R, Pixels(doc, 0)[15]);
			Assert.False(doc.Undos.HasItems);

			// A step larger than the limit on its own is kept.
			doc.Undos.MaxMemUsage = 10;
			Step(doc, new ReplaceImage("Undo 3", doc, 0, false));
			Fill(doc, 0, B);
			doc.Undos.Execute(doc);
			Assert.Equal(R, Pixels(doc, 0)[15]);
		}
	}
}
