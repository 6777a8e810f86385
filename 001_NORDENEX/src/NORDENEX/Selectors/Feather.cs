using System;
using NORDENEX.Base;

namespace NORDENEX.Selectors
{
	/// <summary>
	/// Softens the selection edges with a box blur of the mask, first across then down.
	/// </summary>
	class Feather : Selector
	{
		const int Radius = 2;

		public unsafe bool Execute(NORDENEXSelection selection, Document doc, NORDENEXProgressUpdate onProgress)
		{
			int w = selection.CanvasWidth;
			int h = selection.CanvasHeight;
			byte* bits = selection.Bytes;

			fixed (byte* tmp = new byte[w * h])
			{
				BoxPass(bits, tmp, w, 1, h, w);
				onProgress(0.5f);
				BoxPass(tmp, bits, h, w, w, 1);
				onProgress(1.0f);
			}

			return true;
		}

		/// <summary>
		/// Averages each of 'lines' runs of 'length' samples over a window of 2*Radius+1; near the
		/// ends only the samples inside the run count.
		/// </summary>
		static unsafe void BoxPass(byte* src, byte* dst, int length, int step, int lines, int lineStep)
		{
			for (int l = 0; l < lines; l++)
			{
				byte* s = src + l * lineStep;
				byte* d = dst + l * lineStep;
				for (int i = 0; i < length; i++)
				{
					int lo = Math.Max(0, i - Radius);
					int hi = Math.Min(length - 1, i + Radius);
					int sum = 0;
					for (int k = lo; k <= hi; k++)
						sum += s[k * step];

					int count = hi - lo + 1;
					d[i * step] = (byte)((sum + count / 2) / count);
				}
			}
		}

		public string UndoText
		{
			get { return "Undo feather"; }
		}
	}
}
