using System.Drawing;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Pads every image at the right and bottom with transparent pixels up to the largest width
	/// and height in the document.
	/// </summary>
	internal class MakeSameSizePad : DocumentModifier
	{
		public override NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			if (doc.Images.AllSameSize)
				return NORDENEXReturnCode.ActionCanceled;

			Size largest = doc.Images.LargestImageDimensions;

			// Each smaller image records its size before it is padded.
			doc.BeginUndoAdd();
			for (int i = 0; i < doc.Images.Count; i++)
			{
				Size sz = doc.Images.GetSize(i);
				if (!sz.Equals(largest))
					doc.Undos.Add(new Undos.ResizeCrop("Undo padding to the same size", i, sz.Width, sz.Height));
			}
			doc.EndUndoAdd();

			doc.Images.AutoResizePadAll();

			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get { return "Make all frames the same size by adding padding"; }
		}
	}
}
