/*
 * Rotates the chosen image a quarter turn counter-clockwise by passing the call to the document's
 * image list and returning its result code; the pixel and selection arguments are not used.
 */
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	internal class CCW90 : CPUModifier
	{
		public CCW90()
		{
		}

		public override unsafe NORDENEXReturnCode Execute(uint* imgData, int imgWidth, int imgHeight, byte *sel, Document doc, int imageIndex, ExecuteFlags flags)
		{
			return doc.Images.Rotate90CCW(imageIndex);
		}

		public override string GroupTitle
		{
			get
			{
				return "Rotate / Flip";
			}
		}

		public override string Title
		{
			get
			{
				return "Rotate 90º counter-clockwise";
			}
		}
	}
}
