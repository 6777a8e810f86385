using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NORDENEX.Base;
using Xunit;

namespace NORDENEX.Tests
{
	/// <summary>
	/// Tests that open modal dialogs share one collection, run apart from every other test.
	/// </summary>
	[CollectionDefinition("Dialogs", DisableParallelization = true)]
	public class DialogsCollection { }

	/// <summary>
	/// Builds small documents and runs modifiers, selectors and undo the way MainForm does.
	/// </summary>
	static class DocTest
	{
		public static Document NewDoc(int w, int h)
		{
			Document doc = new Document("test", new Size(64, 64));
			doc.Selection = new NORDENEXSelection(w, h);
			return doc;
		}

		public static unsafe void Add(Document doc, int w, int h, params uint[] px)
		{
			int i = doc.Images.Count;
			doc.Images.Insert(i, new Size(w, h), 0, null);
			fixed (uint* p = px)
				doc.Images.ReplaceBits(i, p, w, h);
		}

		public static unsafe uint[] Pixels(Document doc, int i)
		{
			int w, h;
			uint* p = doc.Images.GetDataPointer(i, out w, out h);
			uint[] px = new uint[w * h];
			for (int k = 0; k < px.Length; k++)
				px[k] = p[k];
			return px;
		}

		public static unsafe void SetMask(Document doc, params byte[] mask)
		{
			byte* b = doc.Selection.Bytes;
			for (int k = 0; k < mask.Length; k++)
				b[k] = mask[k];
		}

		public static unsafe byte[] Mask(Document doc)
		{
			NORDENEXSelection s = doc.Selection;
			byte[] m = new byte[s.CanvasWidth * s.CanvasHeight];
			for (int k = 0; k < m.Length; k++)
				m[k] = s.Bytes[k];
			return m;
		}

		public static void Select(Document doc, params int[] indices)
		{
			doc.SelectedImageIndices.Clear();
			foreach (int i in indices)
				doc.SelectedImageIndices.Add(i);
		}

		/// <summary>
		/// MainForm.ModifierMI_Click for a CPU modifier: image 0 stands in for no selected image,
		/// then the options prompt, then one undo step that ModifierExecutor fills and closes.
		/// </summary>
		public static bool RunCpu(Document doc, CPUModifier mod)
		{
			if (doc.SelectedImageIndices.Count == 0)
				doc.SelectedImageIndices.Add(0);

			if (!mod.OptionsPrompt(null, doc, doc.FirstSelectedIndex))
				return false;

			doc.BeginUndoAdd();
			new ModifierExecutor(null).ExecCPUMod(new ModifierExecutor.WorkItem(doc, mod, doc.Selection.IsEmpty, u => { }));
			return true;
		}

		/// <summary>
		/// MainForm.tsmiSelectorClick: records the selection, and undoes at once if the selector
		/// fails.
		/// </summary>
		public static bool RunSelector(Document doc, Selector s)
		{
			doc.BeginUndoAdd();
			doc.Undos.Add(new Undos.RestoreSelection(s.UndoText, doc, true));
			doc.EndUndoAdd();

			if (s.Execute(doc.Selection, doc, p => { }))
				return true;

			doc.Undos.Execute(doc);
			return false;
		}

		/// <summary>
		/// Runs action; every T dialog it opens is handed to answer once shown, which must close
		/// it by setting DialogResult.
		/// </summary>
		public static void WithDialog<T>(Action<T> answer, Action action) where T : Form
		{
			Answer(f => f is T, f => answer((T)f), action);
		}

		static void Answer(Func<Form, bool> match, Action<Form> answer, Action action)
		{
			var answered = new System.Collections.Generic.HashSet<Form>();
			using (Timer timer = new Timer { Interval = 20 })
			{
				timer.Tick += (s, e) =>
				{
					Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && match(x) && !answered.Contains(x));
					if (f != null && answered.Add(f))
						answer(f);
				};
				timer.Start();
				action();
			}
		}

		public static void Set(Form f, string control, object value)
		{
			Control c = f.Controls.Find(control, true)[0];
			if (c is NumericUpDown)
				((NumericUpDown)c).Value = Convert.ToDecimal(value);
			else if (c is RadioButton)
				((RadioButton)c).Checked = (bool)value;
			else if (c is ComboBox)
				((ComboBox)c).SelectedIndex = (int)value;
			else
				c.Text = (string)value;
		}

		/// <summary>
		/// Sets the named controls (value pairs) and closes the dialog with the named button.
		/// </summary>
		public static Action<Form> Press(string button, params object[] controlValues)
		{
			return f =>
			{
				for (int k = 0; k < controlValues.Length; k += 2)
					Set(f, (string)controlValues[k], controlValues[k + 1]);
				((Button)f.Controls.Find(button, true)[0]).PerformClick();
			};
		}

		/// <summary>
		/// Runs action and returns the texts of the message boxes it showed (Mono's MessageBox).
		/// </summary>
		public static string[] MessagesOf(Action action)
		{
			Type box = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
			FieldInfo text = box.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			var shown = new System.Collections.Generic.List<string>();
			Answer(f => f.GetType() == box, f =>
			{
				shown.Add((string)text.GetValue(f));
				f.DialogResult = DialogResult.OK;
			}, action);
			return shown.ToArray();
		}
	}
}
