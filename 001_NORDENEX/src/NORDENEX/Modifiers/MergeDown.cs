using System;
using NORDENEX.Base;

namespace NORDENEX.Modifiers
{
	internal unsafe class MergeDown : DocumentModifier
	{
		public MergeDown() { }

		public override string Title
		{
			get { return "Merge down"; }
		}

		/// <summary>
		/// Requires exactly one selected layer that is not the bottommost. Higher indices are lower
		/// layers, and Count - 1 is the bottom.
		/// </summary>
		public override NORDENEXReturnCode Execute(Document doc, Modifier.ExecuteFlags Flags)
		{
			//"Wait, why not just use doc.ActiveIndex".
			//That's because A) there could be no selected layer (like when you
			//select nothing in the layers tree view and hit apply) or B) the
			//layer the user wants along with the layer below aren't both
			//selected.
			int firstIndex = doc.FirstSelectedIndex;

			//If we're here, the user is probably hitting ctrl+e with nothing selected.
			if(-1 == firstIndex) {
				System.Windows.Forms.MessageBox.Show("Please select a non-bottommost layer to perform a merge down.",
					NORDENEXApplication.Name,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.GenericFailure;
			} else if(firstIndex == doc.Images.Count - 1) {
				//Check for bottom-most layer:
				System.Windows.Forms.MessageBox.Show("You have selected the bottommost layer and thus a " +
					 "merge down cannot be performed.\nPlease select a non-bottommost layer to perform a " +
					 "merge down.",
					NORDENEXApplication.Name,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.GenericFailure;
			}

			//Multiple layers selected check:
			if(doc.SelectedImageIndices.Count > 1) {
				System.Windows.Forms.MessageBox.Show(Properties.Resources.CantMergeDownMultiple,
				NORDENEXApplication.Name,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.GenericFailure;
			}

			//Ok, we should be settled here.

			unsafe
			{
				doc.BeginUndoAdd();
				// On undo the group pops newest first, so InsertImage at firstIndex runs before
				// ReplaceImage at firstIndex + 1. The selection restore runs last.
				doc.Undos.Add(new Undos.ReplaceImage("Undo merge down", doc, firstIndex+1, true));
				doc.Undos.Add(new Undos.InsertImage("Undo merge down", doc, firstIndex));
				doc.EndUndoAdd();

				// The undos are recorded before the merge so they capture the unmerged pixels.
				doc.Images.MergeDownStandard(firstIndex);
			}

			return NORDENEXReturnCode.Success;
		}
	}
}
