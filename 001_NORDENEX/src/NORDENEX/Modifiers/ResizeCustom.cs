/*
 * Resizes one image to a user-chosen size by bilinear stretching, by the image list's
 * crop-and-pad, or by tiling or cropping from the top-left corner, which is done here.
 * OptionsPrompt fills opts from a dialog and Execute applies them. Both methods first replace a -1
 * width or height with the image's current size.
 */
using System.Windows.Forms;

using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX.Modifiers
{
	class ResizeCustom : CPUModifier
	{
		#region Members

		/// <summary>
		/// opts[0] is the width, opts[1] the height, and opts[2] the mode: 0 stretch, 1 crop/pad,
		/// any other value tile. -1 in a size means not chosen yet.
		/// </summary>
		int[] opts;

		#endregion

		#region Constructor(s)

		public ResizeCustom() 
		{
			opts = new int[3];
			opts[0] = -1;
			opts[1] = -1;
			opts[2] = 0;
		}

		#endregion

		#region Modifier Members

		public unsafe override NORDENEXReturnCode Execute(uint* imgData, int imgWidth,
			int imgHeight, byte* sel, Document doc, int imageIndex,
			ExecuteFlags flags)
		{
			// Without this, running before any prompt would resize to -1 by -1.
			if ((opts[0] == -1) || (opts[1] == -1))
			{
				opts[0] = doc.Images.GetWidth(imageIndex);
				opts[1] = doc.Images.GetHeight(imageIndex);
			}

			// val == 0 is resize by stretching, 1 == resize with crops and pads
			if (opts[2] == 0)
				return doc.Images.Resize(imageIndex, opts[0], opts[1],
					ResizeMode.Bilinear);
			else if (opts[2] == 1)
				return doc.Images.ResizeCropPad(imageIndex, opts[0], opts[1]);
			else
			{
				// resize by cropping or tiling from the upper left corner of image
				int w = opts[0];
				int h = opts[1];
				uint* temp = (uint*)NORDENEXMemory.Alloc(w * h * 4);
				if (temp == null) return NORDENEXReturnCode.CantAlloc;

				int wInit = doc.Images.GetWidth(imageIndex);
				int hInit = doc.Images.GetHeight(imageIndex);
				int wRowBytes = wInit * 4;
				uint* data = doc.Images.GetDataPointer(imageIndex);
				int hascopied;
				uint* dest = temp;
				uint* src = data;

				for (int y = 0; y < h; y++)
				{
					// Source rows repeat from the top. With hInit 3, target row 4 reads source row
					// 1, and extra height tiles vertically.
					src = data + (y % hInit) * wInit;
					hascopied = 0;
					while (hascopied < w)
					{
						// Whole source rows are copied while they fit, then a partial row fills
						// the rest. E.g. source 3 wide and target 7 copies 3, 3, then 1. A target
						// narrower than the source copies only its first w pixels, which crops.
						if (hascopied + wInit <= w)
						{
							NORDENEXMemory.Copy(src, dest, wRowBytes);
							hascopied += wInit;
							dest += wInit;
						}
						else
						{
							NORDENEXMemory.Copy(src, dest, (w - hascopied) * 4);
							dest += w - hascopied;
							hascopied += w - hascopied;
						}
					}
				}

				doc.Images.ReplaceBits(imageIndex, temp, w, h);

				NORDENEXMemory.Free(temp);
				return NORDENEXReturnCode.Success;
			}
		}

		public override string GroupTitle 
		{ 
			get { return "Resize"; } 
		}

		public override bool OptionsPrompt(Form parentForm, Document doc, int imageIndex)
		{
			if ((opts[0] == -1) || (opts[1] == -1))
			{
				opts[0] = doc.Images.GetWidth(imageIndex);
				opts[1] = doc.Images.GetHeight(imageIndex);
			}
			using (Forms.ResizeCustom fResizeCustom = new NORDENEX.Forms.ResizeCustom())
			{
				fResizeCustom.InitOpts(opts[0], opts[1], opts[2]);
				if (fResizeCustom.ShowDialog() != DialogResult.OK)
					return false;

				// The dialog's returned array replaces opts entirely, mode included.
				opts = fResizeCustom.GetOptions();
			}

			return true;
		}

		public override string Title 
		{ 
			get { return "Custom..."; } 
		}

		#endregion

	}
}
