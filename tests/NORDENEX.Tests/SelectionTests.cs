/*
 * Checks that each selection command rewrites a document's selection mask as expected and records
 * one undo step that brings the mask back. Every test starts from MaskedDoc's 5x2 document, so a
 * mask is ten bytes, one per pixel.
 */
using System;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Selectors;
using Xunit;
using static NORDENEX.Tests.DocTest;

namespace NORDENEX.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel, so dialog-driven tests don't overlap.
	/// </summary>
	[Collection("Dialogs")]
	public class SelectionTests
	{
		static readonly byte[] Start = { 255, 64, 0, 0, 0, 0, 0, 0, 0, 0 };

		static Document MaskedDoc()
		{
			Document doc = NewDoc(5, 2);
			DocTest.Add(doc, 5, 2, new uint[10]);
			SetMask(doc, Start);
			return doc;
		}

		[Theory]
		[InlineData(typeof(Invert), new byte[] { 0, 191, 255, 255, 255, 255, 255, 255, 255, 255 })]
		[InlineData(typeof(SelectAll), new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 })]
		[InlineData(typeof(Deselect), new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 })]
		// A 5-wide box blur across, then 2-high down.
		[InlineData(typeof(Feather), new byte[] { 53, 40, 32, 8, 0, 53, 40, 32, 8, 0 })]
		public void SelectorChangesTheMask(Type selector, byte[] expected)
		{
			Document doc = MaskedDoc();

			Assert.True(RunSelector(doc, (Selector)Activator.CreateInstance(selector)));
			Assert.Equal(expected, Mask(doc));

			// Undoing the single recorded step must bring back the starting mask exactly.
			doc.Undos.Execute(doc);
			Assert.Equal(Start, Mask(doc));
		}

		/// <summary>
		/// With x running from 0 to 4, x / 4 scaled to 255 gives 0, 63.75, 127.5, 191.25 and 255,
		/// which round to the expected bytes. The second equation keeps only the last two pixels of
		/// row 1.
		/// </summary>
		[Theory]
		[InlineData("x / 4", new byte[] { 0, 64, 128, 191, 255, 0, 64, 128, 191, 255 })]
		[InlineData("y == 1 && x > 2", new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 255, 255 })]
		public void FromEquationWeighsEachPixel(string equation, byte[] expected)
		{
			Document doc = MaskedDoc();

			WithDialog<InputDialog>(Press("btnOK", "tbInput", equation), () => Assert.True(RunSelector(doc, new FromEquation())));
			Assert.Equal(expected, Mask(doc));
		}

		[Fact]
		public void UnreadableEquationLeavesTheSelection()
		{
			Document doc = MaskedDoc();

			// A parse failure must show exactly one message, return false, leave the mask
			// untouched and record no undo step.
			string[] shown = null;
			WithDialog<InputDialog>(Press("btnOK", "tbInput", "x +* 1"),
				() => shown = MessagesOf(() => Assert.False(RunSelector(doc, new FromEquation()))));
			Assert.Single(shown);
			Assert.Equal(Start, Mask(doc));
			Assert.False(doc.Undos.HasItems);
		}
	}
}
