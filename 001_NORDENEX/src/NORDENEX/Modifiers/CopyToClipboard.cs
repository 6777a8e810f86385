using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Edit > Copy: puts the current image (the merged layers in Layers mode) on the clipboard.
	/// With a selection only its bounding rectangle is copied, and pixels are cleared by how little
	/// they are selected.
	/// </summary>
	internal class CopyToClipboard : DocumentModifier
	{
		public override unsafe NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			Bitmap bmp = doc.GetImage();
			if (bmp == null)
				return NORDENEXReturnCode.ActionCanceled;

			if (doc.Selection != null && !doc.Selection.IsEmpty)
			{
				Rectangle rc = doc.Selection.ComputeBoundingRectangle();
				int selWidth = doc.Selection.CanvasWidth;
				byte* mask = doc.Selection.Bytes;

				Bitmap part = new Bitmap(rc.Width, rc.Height, PixelFormat.Format32bppArgb);
				BitmapData src = bmp.LockBits(rc, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData dst = part.LockBits(new Rectangle(0, 0, rc.Width, rc.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				for (int y = 0; y < rc.Height; y++)
				{
					uint* s = (uint*)((byte*)src.Scan0 + y * src.Stride);
					uint* d = (uint*)((byte*)dst.Scan0 + y * dst.Stride);
					byte* m = mask + (rc.Y + y) * selWidth + rc.X;
					for (int x = 0; x < rc.Width; x++)
					{
						d[x] = s[x];
						ImageUtility.ClearPixel(d + x, (byte)~m[x]);
					}
				}
				part.UnlockBits(dst);
				bmp.UnlockBits(src);
				bmp.Dispose();
				bmp = part;
			}

			// The bitmap is left to the clipboard (not disposed here).
			Clipboard.SetImage(bmp);

			// The document itself is unchanged, so it must not be marked as modified.
			return NORDENEXReturnCode.ActionCanceled;
		}

		public override string Title
		{
			get { return "Copy"; }
		}
	}
}
