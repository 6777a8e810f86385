using System.Drawing;
using System.Windows.Forms;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	/// <summary>
	/// Edit > Crop: crops every selected image to the bounding rectangle of the selection.
	/// </summary>
	internal class Crop : DocumentModifier
	{
		public override unsafe NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags)
		{
			if (doc.FirstSelectedIndex < 0)
				return NORDENEXReturnCode.ActionCanceled;

			if (doc.Selection == null || doc.Selection.IsEmpty)
			{
				if ((Flags & ExecuteFlags.NoPrompt) == 0)
					MessageBox.Show(AppForm, "Please select the area to crop to first.", NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.ActionCanceled;
			}

			if (doc.SelectedImageIndices.Count == 0)
				doc.SelectedImageIndices.Add(doc.FirstSelectedIndex);

			Rectangle sel = doc.Selection.ComputeBoundingRectangle();

			doc.BeginUndoAdd();
			// Added first, so on undo it runs after the images have their old sizes back.
			doc.Undos.Add(new Undos.RestoreSelection("Undo crop", doc, true));

			foreach (int i in doc.SelectedImageIndices)
			{
				int w, h;
				uint* data = doc.Images.GetDataPointer(i, out w, out h);
				Rectangle r = Rectangle.Intersect(sel, new Rectangle(0, 0, w, h));
				if (r.Width <= 0 || r.Height <= 0 || r.Size == new Size(w, h))
					continue;

				doc.Undos.Add(new Undos.ReplaceImage("Undo crop", doc, i, true));

				uint* cropped = (uint*)NORDENEXMemory.Alloc(r.Width * r.Height * 4);
				if (cropped == null)
				{
					doc.EndUndoAdd();
					return NORDENEXReturnCode.CantAlloc;
				}

				for (int y = 0; y < r.Height; y++)
					NORDENEXMemory.Copy(data + (r.Y + y) * w + r.X, cropped + y * r.Width, r.Width * 4);

				doc.Images.ReplaceBits(i, cropped, r.Width, r.Height);
				NORDENEXMemory.Free(cropped);
			}
			doc.EndUndoAdd();

			// The old mask no longer fits the cropped canvas.
			doc.Selection.Clear();
			doc.Selection = new NORDENEXSelection(sel.Width, sel.Height);

			return NORDENEXReturnCode.Success;
		}

		public override string Title
		{
			get { return "Crop"; }
		}
	}
}
