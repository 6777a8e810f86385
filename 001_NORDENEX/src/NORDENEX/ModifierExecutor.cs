using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using DT = NORDENEX.Delegates;
using NORDENEX.Delegates;

namespace NORDENEX
{
	/// <summary>
	/// Provides thread-safe modifier plugin execution.
	/// </summary>
	internal class ModifierExecutor
	{
		public ModifierExecutor(MainForm appForm)
		{
			m_form = appForm;
			m_remaining = 0;
		}

		private MainForm m_form;

		/// <summary>
		/// Work item for the thread pool. The coordinating call carries index -1 and the unlock
		/// delegate, and per-layer items carry a layer index.
		/// </summary>
		public class WorkItem
		{
			public WorkItem(Document d, int i, Base.CPUModifier plug)
			{
				doc = d;
				index = i;
				mp= plug;
				unlock = null;
			}

			public WorkItem(Document d, Base.CPUModifier plug, bool selEmpty, NORDENEXUnlockDelegate u)
			{
				doc = d;
				mp = plug;
				index = -1;
				SelectionEmpty = selEmpty;
				unlock = u;
			}

			public Document doc;
			public int index;
			public Base.CPUModifier mp;
			public NORDENEXUnlockDelegate unlock;
			public bool SelectionEmpty;
		}

		/// <summary>
		/// Number of per-layer workers still running. Workers decrement it with Interlocked and
		/// ExecCPUMod polls it.
		/// </summary>
		private int m_remaining;

		private unsafe void ExecCPUModOnLayer(object state)
		{
			WorkItem item = (WorkItem)state;
			int width, height;
			uint* p = item.doc.Images.GetDataPointer(item.index, out width, out height);

			byte* selBits = item.doc.Selection.Bytes;

			Document doc = item.doc;
			// Workers add undos to the same group concurrently, so this is serialized on the
			// document. The plugin Execute runs unlocked, each worker on its own layer buffer.
			lock(doc) {
				item.mp.AddUndos(item.doc, item.index);
			}

			item.mp.Execute(p, width, height, selBits, item.doc, item.index, Base.Modifier.ExecuteFlags.NoPrompt);

			Interlocked.Decrement(ref m_remaining);
		}

		/// <summary>
		/// Expects an undo group to be open already, since it closes it with EndUndoAdd, and
		/// expects item.unlock to be non-null. It blocks, polling every 100 ms, until all layers
		/// finish.
		/// </summary>
		public unsafe void ExecCPUMod(object o)
		{
			WorkItem item = (WorkItem)o;
			Document doc = item.doc;
			Base.CPUModifier mp = item.mp;
			byte* selBits = doc.Selection.Bytes;
			// Set before any work is queued so no worker decrements a count that is not yet set.
			// With no selected layers, the wait loop exits at once.
			m_remaining = doc.SelectedImageIndices.Count;

			//Run the plugin in a separate thread for each selected image.
			for(int i = 0; i < doc.SelectedImageIndices.Count; i++) {
				WorkItem s = new WorkItem(doc, doc.SelectedImageIndices[i], mp);
				s.SelectionEmpty = item.SelectionEmpty;

				ThreadPool.QueueUserWorkItem(new WaitCallback(ExecCPUModOnLayer), s);
			}

			//Wait for work to be completed.
			while(m_remaining != 0) {
				Thread.Sleep(100);
			}

			// Cleared only after all workers finish, because they read the selection bits.
			if(item.SelectionEmpty)
				doc.Selection.Clear();

			doc.EndUndoAdd();
			doc.Modified = true;

			item.unlock.Invoke(true);
		}

		/// <summary>
		/// Builds one shader from the resource template and the plugin code, renders each selected
		/// layer on the GPU, and writes the result back into layer memory. With no layer selected,
		/// it returns Success without changing anything.
		/// </summary>
		public static unsafe NORDENEXReturnCode ExecHLSLMod(Base.HLSLModifier plug, Document doc, RenderingSystem rs,
			Form appForm)
		{
			//Compile code into an effect.
			string effectName = "ModHLSL";
			plug.HLSLEffectName = effectName;
			string compErr;
			DorvoTor.EffectController ec = null;

			if(doc.SelectedImageIndices.Count <= 0) {
				return NORDENEXReturnCode.Success;
			}

			bool emptySel = doc.Selection.IsEmpty;

			//This is a correctness check: when the editor is in frames mode
			//and the selection isn't empty and not all layers have the same dimensions,
			//we have to inform the user that they cannot use this type of modifier
			//in frames mode and with a selection.
			if(doc.WorkingMode == Document.eWorkingMode.Frames && !emptySel && !doc.AllSelectedSameDimensions) {
				MessageBox.Show(appForm, Properties.Resources.SelectionConflictModifier,
					NORDENEXApplication.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
				return NORDENEXReturnCode.GenericFailure;
			}

			// The loop sets the effect's image size to each layer's own.
			int width, height;

			if(!emptySel) {
				NORDENEXReturnCode result = rs.MakeSelectionImage(doc, doc.FirstSelectedIndex);
				if(result != NORDENEXReturnCode.Success) {
					MessageBox.Show(appForm, "Selection image data could not be created. It's possible that you are out of video memory.",
						NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return NORDENEXReturnCode.GenericFailure;
				}
			}

			RenderingSystem.ActiveModifier = plug;
			// With an empty selection both snippets are empty and the whole layer takes the plugin
			// color. Otherwise the result is blended by selection alpha, so s.a = 0.25 keeps 75%
			// of the original.
			string clrSample = emptySel ? string.Empty : "float4 s = tex2D(SelectionTextureSampler, In.TextureUV);";
			string weigh = emptySel ? string.Empty :
				 "clr = (colorBackup * (1.0f-s.a)) + (clr * s.a);";
			string codeWithSelection = Properties.Resources.HLSLMods.Replace("%USERDECS%", plug.HLSLGlobalsDeclaration)
				.Replace("%SELECTIONSAMPLE%", clrSample)
				.Replace("%PLUGINCODE%", plug.HLSLMainCodeSlice)
				.Replace("%SELECTIONWEIGH%", weigh);

			NORDENEXReturnCode r = (NORDENEXReturnCode)rs.Device.CreateEffect(effectName, codeWithSelection, out compErr);
			if(r != NORDENEXReturnCode.Success) { //We had a compile error, probably with the plugin author's HLSL code!
				MessageBox.Show(appForm, "Could not compile HLSL shader for modifier.\nCompilation errors:\n" + compErr,
					 NORDENEXApplication.Name, MessageBoxButtons.OK,
					 MessageBoxIcon.Error);
				return NORDENEXReturnCode.GenericFailure;
			}

			ec = rs.Device.GetEffectController(effectName);

			ec.SetTechnique("FinalTechnique");
			ec.SetTexture("g_SelTexture", RenderingSystem.SelectionTextureName);
			ec.SetTexture("g_ImgTexture", RenderingSystem.PrimaryTextureName);
			rs.Device.SetEffectWVPMatrixName(effectName, "g_mWorldViewProjection");

			rs.State = RenderingSystem.eState.ModifierHLSL;
			rs.ShowSelection = false; //Don't want to show the selection when it's being modified.

			plug.EffectController = new NORDENEXEffectController(rs.Device.GetEffectController(effectName));

			rs.Device.PushRenderTarget();

			uint* p; //Holds the data that we're going to modify.
			NORDENEXReturnCode result2 = NORDENEXReturnCode.GenericFailure;

			doc.Undos.BeginAdd(doc);

			Rectangle selRectangle;
			foreach(int index in doc.SelectedImageIndices) {
				p = doc.Images.GetDataPointer(index, out width, out height); //Grab the data that we're going to modify.
				ec.SetFloat("g_ImgWidth", width);
				ec.SetFloat("g_ImgHeight", height);

				rs.Device.CreateTexture(RenderingSystem.TertiaryTextureName, width, height, DorvoTor.TextureType.Color, p);
				rs.Device.CreateRenderTarget(RenderingSystem.PrimaryTextureName, width, height, false); //This is our primary render target.
				rs.Device.CreateRenderTarget(RenderingSystem.SecondaryTextureName, width, height, false); //We'll use this in the event that the plugin needs it.

				// Only the first layer may prompt. The others get NoPrompt, so one set of answers
				// applies to every layer.
				result2 = plug.Execute(doc, index, index == doc.FirstSelectedIndex ? 0 : Base.Modifier.ExecuteFlags.
					NoPrompt, rs.RenderForHLSLModCallback);
				// Layers already processed stay modified with their undos in the group, and the
				// failure code is returned.
				if(result2 != NORDENEXReturnCode.Success)
					break;

				rs.RenderForHLSLMod(plug, false);

				//Create Undo:
				if(!emptySel) {
					selRectangle = doc.Selection.ComputeBoundingRectangle();
					// Recorded before GetTextureData writes back into p, so the undo captures the
					// unmodified pixels. With a selection, only its bounding rectangle is stored.
					doc.Undos.Add(new Undos.ReplaceRectangle("Undo \"" + plug.Title + "\"", index, doc.Images.GetDataPointer(index), width, height, selRectangle));
				} else
					doc.Undos.Add(new Undos.ReplaceImage("Undo \"" + plug.Title + "\"", doc, index, true));

				rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, p);

				rs.Device.FreeTexture(RenderingSystem.SecondaryTextureName);
			}

			doc.Undos.EndAdd();
			RenderingSystem.ActiveModifier = null;

			rs.Device.PopRenderTarget();

			rs.Device.FreeEffect(effectName);

			rs.State = RenderingSystem.eState.Normal;
			rs.ShowSelection = true;
			rs.Device.EnableAlphaBlending();

			if(!emptySel) rs.MakeSelectionImage(doc, doc.FirstSelectedIndex);

			return result2;
		}

		/// <summary>
		/// Always returns Success. The first layer whose result isn't Success (the user cancelled)
		/// stops the loop, and the whole group is undone.
		/// </summary>
		public static unsafe NORDENEXReturnCode ExecRenderingMod(Base.RenderingModifier mod, Document doc, RenderingSystem rs, Form appForm)
		{
			//Create undo command.
			string undoText = "Undo " + (string.IsNullOrEmpty(mod.GroupTitle) ? string.Empty :
				 mod.GroupTitle + " -> ") + mod.Title;

			//We'll strip off "..." from end of text if possible since "" won't be read
			//by the undo function.
			if(undoText.EndsWith("..."))
				undoText = undoText.TrimEnd('.');

			doc.BeginUndoAdd();
			// Added before the per-layer image undos, so on undo it runs after them and before the
			// index restore.
			doc.Undos.Add(new Undos.RestoreSelection(undoText, doc));

			rs.ActiveRM = mod;
			rs.State = RenderingSystem.eState.RenderingModifier;
			rs.ShowSelection = false;

			bool emptySel = doc.Selection.IsEmpty;
			NORDENEXReturnCode result = NORDENEXReturnCode.GenericFailure;

			int wi, he; //width and height of each selected layer.

			foreach(int i in doc.SelectedImageIndices) {
				// Taken before rendering, so it holds the original pixels.
				doc.Undos.Add(new Undos.ReplaceImage(undoText, doc, i, true));

				//Backup in case of cancel:
				uint* mainBackup = doc.Images.GetDataPointer(i, out wi, out he);
				rs.Device.CreateTexture(RenderingSystem.SecondaryTextureName, wi, he, DorvoTor.TextureType.Color,
					mainBackup);

				//Create texture and surface with the same width and height as the main image.
				rs.Device.CreateRenderTarget(RenderingSystem.PrimaryTextureName, wi, he,
					false);
				rs.Device.UpdateTextureData(RenderingSystem.PrimaryTextureName, mainBackup);

				if(DorvoTor.ReturnCode.Success != rs.Device.CreateRenderTarget("MainImageRT", wi, he, false))
					throw new Exception("Could not create render target!");

				rs.Device.UpdateTextureData("MainImageRT", mainBackup);

				//Execute w/ new stuff:
				result = mod.Execute(rs.Device, doc, appForm, i == doc.FirstSelectedIndex ? 0 : Base.Modifier.ExecuteFlags.NoPrompt);

				//Render with new call:
				rs.State = RenderingSystem.eState.Normal;
				rs.RenderForRM(rs.Device, mod);

				// On failure the layer memory is left as it was, the rendered texture is
				// discarded and no later layer is rendered.
				if(result == NORDENEXReturnCode.Success) {
					//Update pic!
					rs.Device.GetTextureData(RenderingSystem.PrimaryTextureName, mainBackup);
				} else
					break;
			}

			doc.EndUndoAdd();
			//Lose the undo if the user cancelled:
			if(NORDENEXReturnCode.Success != result) {
				// Runs the just-closed group at once, so a cancelled modifier restores its layers
				// and leaves no undo step.
				doc.Undos.Execute(doc);
			}

			rs.Device.FreeTexture("MainImageRT");
			rs.ShowSelection = true;

			if(!emptySel) rs.MakeSelectionImage(doc, doc.FirstSelectedIndex);

			return NORDENEXReturnCode.Success;
		}
	}
}
