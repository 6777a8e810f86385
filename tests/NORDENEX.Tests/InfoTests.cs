/*
 * Tests for the IsGrayscale and ContigWhiteCount info commands. Each test builds a small document
 * with DocTest helpers and checks the exact message text the command shows.
 */
using NORDENEX.Info;
using Xunit;
using static NORDENEX.Tests.DocTest;

namespace NORDENEX.Tests
{
	[Collection("Dialogs")]
	public class InfoTests
	{
		[Theory]
		[InlineData(0xFF808080, 1, "The entire image is grayscale.")]
		[InlineData(0xFF818080, 0, "The entire image is NOT grayscale, but all pixels that are partially or fully selected are grayscale.")]
		[InlineData(0xFF808081, 1, "The entire image is NOT grayscale, nor are selected pixels.\n1 out of the 2 pixels are not grayscale.")]
		public void IsGrayscaleLooksAtImageAndSelection(uint second, byte selected, string message)
		{
			Document doc = NewDoc(2, 1);
			Add(doc, 2, 1, 0xFF101010, second);
			// The first pixel is always grey and fully selected; the second is selected only when
			// selected is 1. In the middle case, the non-grey pixel lies outside the selection.
			SetMask(doc, 255, selected);

			Assert.Equal(new[] { message }, MessagesOf(() => new IsGrayscale().Execute(doc, null)));
		}

		[Fact]
		public void WhiteRegionsAreCountedFourConnected()
		{
			const uint O = 0xFFFFFFFF, X = 0xFF000000, A = 0x00FFFFFF;
			Document doc = NewDoc(5, 3);
			// Two regions: diagonal neighbours do not join, and alpha is ignored.
			Add(doc, 5, 3,
				O, X, O, X, X,
				O, O, O, X, A,
				X, X, X, A, A);

			ContigWhiteCount info = new ContigWhiteCount();
			info.OnProgress = p => { };
			// Region one is the five white pixels in the top-left. Region two is the three alpha-0
			// white pixels at the bottom right. The white pixel at (2, 0) reaches region one
			// through (2, 1), not diagonally.
			Assert.Equal(new[] { "Contiguous Region Count\r\n\r\nThere are 2 contiguous regions of color RGB(255, 255, 255)." },
				MessagesOf(() => info.Execute(doc, null)));
		}
	}
}
