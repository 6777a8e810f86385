/*
 * Sets one animation delay, in milliseconds, on every selected frame. The prompt starts at the
 * first selected frame's current delay. Inside one undo group, each frame gets a delay-restore
 * undo entry and then takes the new value.
 */
using System.Windows.Forms;

namespace NORDENEX.Modifiers
{
	class ChangeDelay : Base.DocumentModifier
	{
		#region Constructors
		public ChangeDelay() { }
		#endregion

		#region Methods
		public override NORDENEXReturnCode Execute(Document doc, NORDENEX.Base.Modifier.ExecuteFlags Flags)
		{
			// A negative index means no frame is selected, so the user is told and the modifier
			// fails without prompting.
			if (doc.FirstSelectedIndex < 0)
			{
				MessageBox.Show(AppForm, NORDENEX.Properties.Resources.OneOrMoreAnimDelay, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.GenericFailure;
			}

			int imgDelay = doc.Images.GetFrameDelayMS(doc.FirstSelectedIndex);

			//	Ask for the new delay
			using (Forms.InputDialog dlg = new Forms.InputDialog())
			{
				if (dlg.DoNumberPrompt("Frame Delay", "Please enter a frame delay, in milliseconds", imgDelay) != DialogResult.OK)
					return NORDENEXReturnCode.ActionCanceled;

				imgDelay = (int)dlg.Number;
			}

			//	Set the frame delay...
			doc.BeginUndoAdd();
			// Each undo entry is created before its frame's delay is overwritten, so it is built
			// while the old delay is still in place.
			for (int i = 0; i < doc.SelectedImageIndices.Count; ++i)
			{
				doc.Undos.Add(new NORDENEX.Undos.RestoreFrameDelay("Undo frame delay change", doc, doc.SelectedImageIndices[i]));
				doc.Images.SetFrameDelayMS(doc.SelectedImageIndices[i], imgDelay);
			}
			doc.EndUndoAdd();

			return NORDENEXReturnCode.Success;
		}

		#endregion

		#region Properties
		public override string Title
		{
			get { return "Change frame(s) animation delay..."; }
		}
		#endregion
	}

}
