/*
 * Rotates the image about its centre on the GPU, keeping an angle and a tiling switch across runs.
 * Execute pushes both values to the shader and runs the preview callback before it opens the
 * dialog. The dialog's changes come back through AngleChanged and TileBooleanChange, which call
 * m_update, so Execute must set m_update first.
 */
using System;
using NORDENEX.Base;
using NORDENEX.Forms;
using NORDENEX.Delegates;
using System.Windows.Forms;

namespace NORDENEX.Modifiers
{
	class Rotate : HLSLModifier2
	{
		float m_angle;
		bool m_tile;
		Basic m_update;
		public Rotate()
		{
			m_update = null;
			// The default is 45 degrees, in radians, as the shader's cos and sin expect.
			m_angle = (float)(Math.PI / 4);
			m_tile = true;
		}

		void AngleChanged(float angle)
		{
			m_angle = angle;

			EffectController.SetFloat("angle", m_angle);
			m_update();
		}

		public override NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, Basic updateFunc)
		{
			EffectController.SetFloat("angle", m_angle);
			EffectController.SetBoolean("Tile", m_tile);

			m_update = updateFunc;
			m_update();

			if ((flags & ExecuteFlags.NoPrompt) == 0)
			{
				using (CroppedRotation cr = new CroppedRotation(m_angle, m_tile, new ParameterAdjustment(AngleChanged), new BooleanChange(TileBooleanChange)))
				{
					if (cr.ShowDialog() != DialogResult.OK)
					{
						return NORDENEXReturnCode.ActionCanceled;
					}
				}
			}
			return NORDENEXReturnCode.Success;
		}

		public override string GroupTitle
		{
			get { return "Rotate / Flip"; }
		}

		public override string HLSLGlobalsDeclaration
		{
			get { return "float angle; bool Tile;"; }
		}

		public override string HLSLMainCodeSlice
		{
			get
			{
				// Coordinates are centred and y is flipped before the rotation, then shifted back
				// so y ends in [-1, 0]: at angle 0, UV (0.3, 0.2) maps to (0.3, -0.8). Without
				// Tile, points outside that box become transparent black.
				return @"float x = In.TextureUV.x - 0.5f;
float y = -In.TextureUV.y + 0.5f;
float2 texCoord = float2(x * cos(angle) + y * sin(angle), -x * sin(angle) + y * cos(angle));
texCoord.x += 0.5f;
texCoord.y = -texCoord.y - 0.5f;
if (Tile) {   clr = tex2D(ImageTextureSampler, texCoord);}
else {
   if (texCoord.x < 0.0f || texCoord.x > 1.0f || texCoord.y < -1.0f || texCoord.y > 0.0f)
   {   clr.rgba = 0.0f;    }
   else {
   clr = tex2D(ImageTextureSampler, texCoord);
   }
}";
			}
		}

		void TileBooleanChange(bool tile)
		{
			m_tile = tile;

			EffectController.SetBoolean("Tile", m_tile);
			m_update();
		}
		public override string Title
		{
			get { return MainPlugin.Properties.Resources.CroppedRotation; }
		}
	}
}
