using System;
using System.Windows.Forms;
using DynamicExpresso;
using NORDENEX.Base;
using NORDENEX.Forms;

namespace NORDENEX.Selectors
{
	/// <summary>
	/// Replaces the selection with an equation in the pixel coordinates x and y (C# syntax, e.g.
	/// Math.Sin(x / 10)). Results of 1 or more are fully selected, 0 or less (or a false
	/// comparison) not at all.
	/// </summary>
	class FromEquation : Selector
	{
		string m_equation = "Math.Sin(x / 10) * Math.Cos(y / 10)";

		public unsafe bool Execute(NORDENEXSelection selection, Document doc, NORDENEXProgressUpdate onProgress)
		{
			using (InputDialog dlg = new InputDialog())
			{
				if (dlg.DoStringPrompt("Selection from equation", "Selection weight (0 to 1) at pixel x, y:", m_equation) != DialogResult.OK)
					return false;

				m_equation = dlg.InputString;
			}

			Func<double, double, double> f;
			try
			{
				Interpreter interp = new Interpreter();
				string text = m_equation;
				// A comparison gives a bool, which becomes full or no selection.
				if (interp.Parse(text, new Parameter("x", typeof(double)), new Parameter("y", typeof(double))).ReturnType == typeof(bool))
					text = "(" + text + ") ? 1.0 : 0.0";

				f = interp.ParseAsDelegate<Func<double, double, double>>(text, "x", "y");
			}
			catch (Exception ex)
			{
				MessageBox.Show("The equation could not be read:\n" + ex.Message, NORDENEXApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			int w = selection.CanvasWidth;
			int h = selection.CanvasHeight;
			byte* bits = selection.Bytes;

			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					double v = f(x, y);
					// NaN fails both tests and counts as unselected.
					*bits++ = v >= 1.0 ? (byte)255 : (v > 0.0 ? (byte)(v * 255.0 + 0.5) : (byte)0);
				}

				onProgress((float)(y + 1) / h);
			}

			return true;
		}

		public string UndoText
		{
			get { return "Undo selection from equation"; }
		}
	}
}
