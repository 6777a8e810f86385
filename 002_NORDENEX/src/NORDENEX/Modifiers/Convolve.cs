/*
 * Applies a 3x3 convolution on the GPU. Execute pushes the kernel and one-texel steps into the
 * shader and runs the preview callback. Unless NoPrompt is set, it then shows a matrix dialog
 * whose edits come back through MatrixChange. The kernel stays in m_Matrix between runs, so the
 * next Execute starts from the last values the dialog sent, even after a cancel.
 */
using System;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Delegates;
using System.Windows.Forms;
using System.Drawing;

namespace NORDENEX.Modifiers
{
	class Convolve : HLSLModifier2
	{
		Basic m_update;
		float[] m_Matrix = new float[9];

		public Convolve()
		{
			m_update = null;
			for (int i = 0; i < m_Matrix.Length; ++i)
			{
				// The default is a box blur: nine equal weights that sum to 1.
				m_Matrix[i] = 1.0f / 9.0f;
			}
		}


		public override Bitmap Icon
		{
			get { return MainPlugin.Properties.Resources.matrix16; }
		}

		public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Basic updateFunc)
		{
			int width = doc.Images.GetWidth(imageIndex);
			int height = doc.Images.GetHeight(imageIndex);
			EffectController.SetFloat("dx", 1.0f / width);
			EffectController.SetFloat("dy", 1.0f / height);
			EffectController.SetFloats("g_M", m_Matrix);

			// Stored so that MatrixChange, called from the dialog, can refresh the preview.
			m_update = updateFunc;
			m_update();

			if ((flags & ExecuteFlags.NoPrompt) == 0)
			{
				using (ConvolutionMatrix dlg = new ConvolutionMatrix(m_Matrix, new NORDENEXNotifyEvent(MatrixChange)))
				{
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return NORDENEXReturnCode.ActionCanceled;
					}
				}
			}
			return NORDENEXReturnCode.Success;
		}

		public override string HLSLGlobalsDeclaration
		{
			get { return "float g_M[9]; float dx; float dy;"; }
		}

		public override string HLSLMainCodeSlice
		{
			get
			{
				// Kernel index i reads column i%3 and row i/3, so g_M is row-major: i=5 samples
				// (x+dx, y). Only rgb is written, so alpha stays as clr had it.
				return @"float Mx[3] = {tex.x - dx, tex.x, tex.x + dx};
float My[3] = {tex.y - dy, tex.y, tex.y + dy};
clr.rgb = 0.0f;
for (int i=0; i<9; i++) {
clr.rgb += g_M[i] * tex2D(ImageTextureSampler, float2(Mx[i%3],My[i/3])).rgb;
}";
			}
		}

		void MatrixChange(Object o)
		{
			float[] ma = (float[])o;
			EffectController.SetFloats("g_M", ma);
			Array.Copy(ma, m_Matrix, ma.Length);
			m_update();
		}

		public override string Title
		{
			get { return "Convolution matrix..."; }
		}
	}
}
