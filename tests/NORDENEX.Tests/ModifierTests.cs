/*
 * Tests for modifiers and selectors run directly on a Document built with DocTest helpers. Each
 * test runs one command and checks pixels, sizes, mask, frame order or delays. It then calls
 * Undos.Execute, which undoes one step, and checks that the earlier state returns. Commands with a
 * dialog either get NoPrompt or run inside WithDialog, whose Press fills named controls and clicks
 * OK or Cancel. The Dialogs collection keeps these tests from running in parallel with other tests
 * in that collection.
 */
using System;
using System.Drawing;
using System.Linq;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Modifiers;
using Xunit;
using static NORDENEX.Tests.DocTest;

namespace NORDENEX.Tests
{
	[Collection("Dialogs")]
	public class ModifierTests
	{
		const uint R = 0xFFFF0000, G = 0xFF00FF00, B = 0xFF0000FF, W = 0xFFFFFFFF;
		const Modifier.ExecuteFlags None = Modifier.ExecuteFlags.None, NoPrompt = Modifier.ExecuteFlags.NoPrompt;

		static uint[] FirstPixels(Document doc)
		{
			// In the 1x1 documents, each image's first pixel identifies it, so this array shows
			// the image order.
			return Enumerable.Range(0, doc.Images.Count).Select(i => Pixels(doc, i)[0]).ToArray();
		}

		[Fact]
		public void CropKeepsTheSelectionRectangle()
		{
			Document doc = NewDoc(3, 2);
			Add(doc, 3, 2, R, G, B, W, R, G);
			// The nonzero mask bytes are at (1, 0) and (2, 1), so the bounding rectangle is
			// columns 1-2 and rows 0-1. The partial weight of 9 still counts.
			SetMask(doc, 0, 255, 0, 0, 0, 9);

			Assert.Equal(NORDENEXReturnCode.Success, new Crop().Execute(doc, NoPrompt));
			Assert.Equal(new Size(2, 2), doc.Images.GetSize(0));
			Assert.Equal(new uint[] { G, B, R, G }, Pixels(doc, 0));
			Assert.Equal(new Size(2, 2), new Size(doc.Selection.CanvasWidth, doc.Selection.CanvasHeight));
			Assert.True(doc.Selection.IsEmpty);

			doc.Undos.Execute(doc);
			Assert.Equal(new uint[] { R, G, B, W, R, G }, Pixels(doc, 0));
			Assert.Equal(new byte[] { 0, 255, 0, 0, 0, 9 }, Mask(doc));
		}

		[Theory]
		[InlineData(typeof(ClearAlpha), new uint[] { 0x00FF0000, 0x8000FF00, 0x200000FF })]
		[InlineData(typeof(OpaqueAlpha), new uint[] { 0xFFFF0000, 0x8000FF00, 0xA00000FF })]
		public void AlphaModifiersWeighBySelection(Type modifier, uint[] expected)
		{
			// Each pixel changes in proportion to its mask value. ClearAlpha takes pixel 0's alpha
			// to 0 and halves pixel 2's 0x40 to 0x20. OpaqueAlpha raises 0x40 by (0xFF - 0x40) *
			// 128 / 255, which is about 0x60, giving 0xA0. Pixel 1, unselected, keeps its alpha in
			// both cases.
			uint[] before = { 0x80FF0000, 0x8000FF00, 0x400000FF };
			Document doc = NewDoc(3, 1);
			Add(doc, 3, 1, before);
			SetMask(doc, 255, 0, 128);

			Assert.True(RunCpu(doc, (CPUModifier)Activator.CreateInstance(modifier)));
			Assert.Equal(expected, Pixels(doc, 0));

			doc.Undos.Execute(doc);
			Assert.Equal(before, Pixels(doc, 0));
		}

		[Fact]
		public void MakeSameSizePadPadsAtRightAndBottom()
		{
			Document doc = NewDoc(2, 1);
			Add(doc, 2, 1, R, G);
			// The second image is 1x2, so both images become 2x2, the largest width and height.
			Add(doc, 1, 2, B, W);

			Assert.Equal(NORDENEXReturnCode.Success, new MakeSameSizePad().Execute(doc, None));
			Assert.Equal(new uint[] { R, G, 0, 0 }, Pixels(doc, 0));
			Assert.Equal(new uint[] { B, 0, W, 0 }, Pixels(doc, 1));

			doc.Undos.Execute(doc);
			Assert.Equal(new uint[] { R, G }, Pixels(doc, 0));
			Assert.Equal(new uint[] { B, W }, Pixels(doc, 1));
			Assert.Equal(new Size(1, 2), doc.Images.GetSize(1));
		}

		[Theory]
		[InlineData(typeof(MoveImageUp), new uint[] { G, R, B }, 0, 0)]
		[InlineData(typeof(MoveImageDown), new uint[] { R, B, G }, 2, 2)]
		public void MoveSwapsWithTheNeighbour(Type modifier, uint[] order, int newIndex, int edge)
		{
			Document doc = NewDoc(1, 1);
			Add(doc, 1, 1, R);
			Add(doc, 1, 1, G);
			Add(doc, 1, 1, B);
			// G, at index 1, is selected. Moving up swaps it toward index 0, and moving down swaps
			// it toward index 2.
			Select(doc, 1);
			DocumentModifier move = (DocumentModifier)Activator.CreateInstance(modifier);

			Assert.Equal(NORDENEXReturnCode.Success, move.Execute(doc, None));
			Assert.Equal(order, FirstPixels(doc));
			Assert.Equal(new[] { newIndex }, doc.SelectedImageIndices);

			doc.Undos.Execute(doc);
			Assert.Equal(new[] { R, G, B }, FirstPixels(doc));
			Assert.Equal(new[] { 1 }, doc.SelectedImageIndices);

			// Nothing to swap with at the end of the list.
			Select(doc, edge);
			Assert.Equal(NORDENEXReturnCode.ActionCanceled, move.Execute(doc, None));
			// A cancelled move leaves no undo step.
			Assert.False(doc.Undos.HasItems);
		}

		[Fact]
		public void DuplicateAppendsCopiesOfTheSelected()
		{
			Document doc = NewDoc(1, 1);
			Add(doc, 1, 1, R);
			Add(doc, 1, 1, G);
			Add(doc, 1, 1, B);
			Select(doc, 0, 2);

			// Copies of the selected images, R and B, are appended in index order.
			Assert.Equal(NORDENEXReturnCode.Success, new DuplicateSelected().Execute(doc, None));
			Assert.Equal(new[] { R, G, B, R, B }, FirstPixels(doc));

			doc.Undos.Execute(doc);
			Assert.Equal(new[] { R, G, B }, FirstPixels(doc));
		}

		[Fact]
		public void MergeDownBlendsIntoTheLayerBelow()
		{
			Document doc = NewDoc(2, 1);
			Add(doc, 2, 1, R, 0);
			Add(doc, 2, 1, G, B);
			// Index 0 is the upper layer. Red covers green, and the transparent pixel lets blue
			// show through.
			Select(doc, 0);

			Assert.Equal(NORDENEXReturnCode.Success, new MergeDown().Execute(doc, None));
			Assert.Equal(1, doc.Images.Count);
			Assert.Equal(new uint[] { R, B }, Pixels(doc, 0));

			doc.Undos.Execute(doc);
			Assert.Equal(new uint[] { R, 0 }, Pixels(doc, 0));
			Assert.Equal(new uint[] { G, B }, Pixels(doc, 1));

			// The bottom layer has nothing to merge into.
			Select(doc, 1);
			NORDENEXReturnCode rc = NORDENEXReturnCode.Success;
			// Merging the bottom layer shows exactly one message and fails.
			Assert.Single(MessagesOf(() => rc = new MergeDown().Execute(doc, None)));
			Assert.Equal(NORDENEXReturnCode.GenericFailure, rc);
			Assert.Equal(2, doc.Images.Count);
			Assert.False(doc.Undos.HasItems);
		}

		[Theory]
		[InlineData(false, new uint[] { 0x00FF0000, G, 0x800000FF })]
		[InlineData(true, new uint[] { G, 0x800000FF })]
		public void NewFromSelectionInsertsTheSelectedPart(bool minSize, uint[] expected)
		{
			Document doc = NewDoc(3, 1);
			Add(doc, 3, 1, R, G, B);
			// Without a prompt, the full-width copy scales each pixel's alpha by its mask byte, so
			// 0 clears red and 128 halves blue's alpha. The minimum-size option keeps only columns
			// 1-2. The new image is inserted at index 0 and selected.
			SetMask(doc, 0, 255, 128);
			NORDENEXReturnCode rc = NORDENEXReturnCode.GenericFailure;

			if (minSize)
				WithDialog<NewFromSelOpts>(Press("btnOK", "rbMinSize", true), () => rc = new NewFromSelection().Execute(doc, None));
			else
				rc = new NewFromSelection().Execute(doc, NoPrompt);

			Assert.Equal(NORDENEXReturnCode.Success, rc);
			Assert.Equal(expected, Pixels(doc, 0));
			Assert.Equal(new uint[] { R, G, B }, Pixels(doc, 1));
			Assert.Equal(new[] { 0 }, doc.SelectedImageIndices);

			doc.Undos.Execute(doc);
			Assert.Equal(1, doc.Images.Count);
			Assert.Equal(new uint[] { R, G, B }, Pixels(doc, 0));
		}

		[Fact]
		public void SelectionFromChannelTakesTheChosenChannel()
		{
			Document doc = NewDoc(3, 1);
			Add(doc, 3, 1, 0x80FF0000, 0x00123456, 0xFF00FF00);
			SetMask(doc, 7, 7, 7);

			// The prompt-free run takes the alpha channel: 0x80, 0x00, 0xFF.
			Assert.Equal(NORDENEXReturnCode.Success, new SelectionFromChannel().Execute(doc, NoPrompt));
			Assert.Equal(new byte[] { 0x80, 0x00, 0xFF }, Mask(doc));

			NORDENEXReturnCode rc = NORDENEXReturnCode.GenericFailure;
			// Choosing Red in the dialog gives 0xFF, 0x12, 0x00. The two runs are two undo steps,
			// both undone below.
			WithDialog<MakeSelectionForm>(Press("btnOK", "cbChannel", (int)Channel.Red), () => rc = new SelectionFromChannel().Execute(doc, None));
			Assert.Equal(NORDENEXReturnCode.Success, rc);
			Assert.Equal(new byte[] { 0xFF, 0x12, 0x00 }, Mask(doc));

			doc.Undos.Execute(doc);
			doc.Undos.Execute(doc);
			Assert.Equal(new byte[] { 7, 7, 7 }, Mask(doc));
		}

		[Theory]
		[InlineData(0, 2, 1, new uint[] { 0xFF800080, 0xFF80FF80 })]
		[InlineData(1, 3, 1, new uint[] { R, G, 0 })]
		[InlineData(2, 3, 3, new uint[] { R, G, R, B, W, B, R, G, R })]
		public void CustomResizeUsesTheDialogSizeAndMode(int mode, int w, int h, uint[] expected)
		{
			Document doc = NewDoc(2, 2);
			// Stretch to 2x1 averages each column: (0xFF + 0) / 2 gives 0x80 in the red and blue
			// channels of the R/B column. Crop/pad keeps the top row and pads a transparent pixel.
			// Tile repeats the 2x2 pattern from the origin.
			Add(doc, 2, 2, R, G, B, W);
			string[] modes = { "rbStretch", "rbCropPad", "rbTile" };

			WithDialog<Forms.ResizeCustom>(Press("btnOK", "nudWidth", w, "nudHeight", h, modes[mode], true),
				() => Assert.True(RunCpu(doc, new Modifiers.ResizeCustom())));
			Assert.Equal(new Size(w, h), doc.Images.GetSize(0));
			Assert.Equal(expected, Pixels(doc, 0));

			doc.Undos.Execute(doc);
			Assert.Equal(new uint[] { R, G, B, W }, Pixels(doc, 0));
		}

		[Fact]
		public void ChangeDelaySetsEverySelectedFrame()
		{
			Document doc = NewDoc(1, 1);
			for (int i = 0; i < 3; i++)
			{
				Add(doc, 1, 1, R);
				// The delays start at 10, 20 and 30 ms, and only selected frames 0 and 2 take the
				// new 250.
				doc.Images.SetFrameDelayMS(i, 10 * (i + 1));
			}
			Select(doc, 0, 2);

			NORDENEXReturnCode rc = NORDENEXReturnCode.GenericFailure;
			WithDialog<InputDialog>(Press("btnOK", "nudInput", 250), () => rc = new ChangeDelay().Execute(doc, None));
			Assert.Equal(NORDENEXReturnCode.Success, rc);
			Assert.Equal(new[] { 250, 20, 250 }, Enumerable.Range(0, 3).Select(doc.Images.GetFrameDelayMS));

			doc.Undos.Execute(doc);
			Assert.Equal(new[] { 10, 20, 30 }, Enumerable.Range(0, 3).Select(doc.Images.GetFrameDelayMS));
		}

		[Fact]
		public void CancelledDialogsLeaveNoUndoStep()
		{
			Document doc = NewDoc(2, 1);
			Add(doc, 2, 1, R, G);
			doc.Images.SetFrameDelayMS(0, 40);
			SetMask(doc, 255, 0);
			Select(doc, 0);

			NORDENEXReturnCode rc = NORDENEXReturnCode.Success;
			// Cancelling each dialog changes nothing: RunCpu and RunSelector return false, and no
			// undo step is recorded.
			WithDialog<InputDialog>(Press("btnCancel", "nudInput", 500), () => rc = new ChangeDelay().Execute(doc, None));
			Assert.Equal(NORDENEXReturnCode.ActionCanceled, rc);
			Assert.Equal(40, doc.Images.GetFrameDelayMS(0));

			WithDialog<Forms.ResizeCustom>(Press("btnCancel", "nudWidth", 9), () => Assert.False(RunCpu(doc, new Modifiers.ResizeCustom())));
			Assert.Equal(new Size(2, 1), doc.Images.GetSize(0));

			WithDialog<InputDialog>(Press("btnCancel", "tbInput", "1"), () => Assert.False(RunSelector(doc, new Selectors.FromEquation())));
			Assert.Equal(new byte[] { 255, 0 }, Mask(doc));

			Assert.False(doc.Undos.HasItems);
		}
	}
}
