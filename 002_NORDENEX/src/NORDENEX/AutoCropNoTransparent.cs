/*
 * Crops an image to an opaque rectangle around its center. The center pixel must be fully opaque.
 * The rectangle first grows along the center row and column to the farthest run of opaque pixels.
 * Then any edge whose row or column holds a non-opaque pixel steps inward until all four edges
 * pass. The kept pixels are copied into a new buffer, which replaces the image's bits, and the
 * selection is cleared.
 */
using System.Windows.Forms;

namespace NORDENEX
{
	internal class AutoCropNoTransparent : NORDENEX.Base.CPUModifier
	{
		public override unsafe NORDENEXReturnCode Execute(uint *imgData, int w, int h, byte *sel, Document doc, int imageIndex, NORDENEX.Base.Modifier.ExecuteFlags flags)
		{
			int x, y;

			// First, start guessing...
			int centerX = w/2,
				centerY = h/2;
			uint centerPixel = ImageUtility.GetPixel(imgData, centerX, centerY, w, h);

			// A pixel counts as opaque only when its top byte is 0xFF; otherwise the modifier
			// stops before changing anything.
			if(0xFF000000u != (centerPixel & 0xFF000000u))
			{
				// With the NoPrompt flag the warning is skipped, but NotSupported is still returned.
				if(0 == (NORDENEX.Base.Modifier.ExecuteFlags.NoPrompt & flags))
					MessageBox.Show(AppForm, "The center pixel in this image is not fully opaque and the modifier cannot execute", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return NORDENEXReturnCode.NotSupported;
			}

			// leftBestGuess and rightBestGuess hold columns; topBestGuess and bottomBestGuess hold
			// rows.
			int leftBestGuess = centerX;
			// Each guess moves one pixel at a time while the next pixel on the center line is
			// opaque, stopping at the border; opaque columns 1..3 on row centerY with centerX 2
			// give left 1 and right 3.
			while(leftBestGuess > 0 && IsOpaque(ImageUtility.GetPixel(imgData, leftBestGuess - 1, centerY, w, h)))
				--leftBestGuess;

			int topBestGuess = centerY;
			while(topBestGuess > 0 && IsOpaque(ImageUtility.GetPixel(imgData, centerX, topBestGuess - 1, w, h)))
				--topBestGuess;

			int rightBestGuess = centerX;
			while(rightBestGuess < (w - 1) && IsOpaque(ImageUtility.GetPixel(imgData, rightBestGuess + 1, centerY, w, h)))
				++rightBestGuess;

			int bottomBestGuess = centerY;
			while(bottomBestGuess < (h - 1) && IsOpaque(ImageUtility.GetPixel(imgData, centerX, bottomBestGuess + 1, w, h)))
				++bottomBestGuess;

			bool bDone = false;
			while(!bDone)
			{
				// A collapsed rectangle ends the shrinking even if its edges still hold non-opaque
				// pixels.
				if(leftBestGuess >= rightBestGuess || topBestGuess >= bottomBestGuess)
					break;

				bDone = true;

				// All four edges are tested in one pass, each against bounds already moved earlier
				// in that pass; any failed edge forces another pass.
				if(!IsVRangeOpaque(leftBestGuess, topBestGuess, bottomBestGuess, imgData, w, h))
				{
					leftBestGuess++;
					bDone = false;
				}

				if(!IsHRangeOpaque(topBestGuess, leftBestGuess, rightBestGuess, imgData, w, h))
				{
					topBestGuess++;
					bDone = false;
				}

				if(!IsVRangeOpaque(rightBestGuess, topBestGuess, bottomBestGuess, imgData, w, h))
				{
					rightBestGuess--;
					bDone = false;
				}

				if(!IsHRangeOpaque(bottomBestGuess, leftBestGuess, rightBestGuess, imgData, w, h))
				{
					bottomBestGuess--;
					bDone = false;
				}
			}

			// Crop
			int newBitmapWidth = rightBestGuess - leftBestGuess + 1,
				newBitmapHeight = bottomBestGuess - topBestGuess + 1;
			// Four bytes per pixel, matching the uint layout.
			uint* newBitmapData = (uint*)NORDENEXMemory.Alloc(newBitmapWidth*newBitmapHeight*4);
			if(null == newBitmapData)
				return NORDENEXReturnCode.CantAlloc;

			for(y = topBestGuess; y <= bottomBestGuess; y++)
			{
				// Rows are w pixels wide, so pixel (x, y) sits at offset y*w + x.
				uint* rowData = imgData + (y*w + leftBestGuess);
				uint* newRowData = newBitmapData + ((y - topBestGuess)*newBitmapWidth);
				for(x = 0; x < newBitmapWidth; x++)
				{
					*newRowData = *rowData;

					++rowData;
					++newRowData;
				}
			}

			doc.Images.ReplaceBits(imageIndex, newBitmapData, newBitmapWidth, newBitmapHeight);
			NORDENEXMemory.Free(newBitmapData);

			doc.Selection.Clear();
			return NORDENEXReturnCode.Success;
		}

		public override string GroupTitle
		{
			get
			{
				return "Crop";
			}
		}

		private unsafe bool IsHRangeOpaque(int y, int startX, int endX, uint *imgData, int w, int h)
		{
			// Scans row y from startX to endX inclusive and returns false at the first non-opaque
			// pixel.
			uint *px = imgData + (y*w + startX);
			for(;startX <= endX;++startX)
			{
				if(!IsOpaque(*px))
					return false;

				++px;
			}

			return true;
		}

		private unsafe bool IsVRangeOpaque(int x, int startY, int endY, uint *imgData, int w, int h)
		{
			// Adding w each step moves down one row in column x.
			uint *px = imgData + (startY*w + x);
			for(;startY <= endY;++startY)
			{
				if(!IsOpaque(*px))
					return false;

				px += w;
			}

			return true;
		}

		public bool IsOpaque(uint pixel)
		{
			return (pixel & 0xFF000000u) == 0xFF000000u;
		}

		public override string Title
		{
			get
			{
				return "Best guess crop from image center based on transparency";
			}
		}
	}
}
