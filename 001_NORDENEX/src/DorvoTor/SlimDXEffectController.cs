using SlimDX.Direct3D9;

namespace DorvoTor {
	/// <summary>
	/// SlimDXEffectController is SlimDX's implementation of the interface EffectController.
	/// An EffectController is an interface that allows you to access the variables in an effect.
	/// Essentially, this gives you a link into the shaders and the ability to change their variables.
	/// </summary>
	internal class SlimDXEffectController : EffectController {
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="effect">the Effect object that is being made a controller for</param>
		/// <param name="textures">the texture dictionary, passed as a reference, is used
		/// to look up texture names</param>
		public SlimDXEffectController( SlimDX.Direct3D9.Effect effect, System.Collections.Generic.Dictionary<string, Texture> textures ) {
			// The dictionary is kept by reference, so textures added to it later are still found
			// by SetTexture.
			Effect = effect;
			m_Textures = textures;
			// Starts null, so no matrix name is set until a caller assigns one.
			WorldViewProjectionVarName = null;
		}

		/// <summary>
		/// Sets a boolean value in the Effect referened by this object.
		/// </summary>
		/// <param name="varName">the name of the variable to be set</param>
		/// <param name="val">the value of the variable to be set</param>
		public void SetBoolean( string varName, bool val ) {
			Effect.SetValue<bool>( varName, val );
		}

		/// <summary>
		/// Sets a Floating point value in the Effect referened by this object.
		/// </summary>
		/// <param name="varName">the name of the variable to be set</param>
		/// <param name="val">the value of the variable to be set</param>
		public void SetFloat( string varName, float val ) {
			Effect.SetValue<float>( varName, val );
		}

		/// <summary>
		/// Sets a 4D floating point value in the Effect referened by this object.
		/// </summary>
		/// <param name="varName">the name of the variable to be set</param>
		/// <param name="val">the value of the variable to be set</param>
		public void SetFloat4( string varName, float4 val ) {
			Effect.SetValue<SlimDX.Vector4>( varName, new SlimDX.Vector4( val.x, val.y, val.z, val.w ) );
		}

		/// <summary>
		/// Sets an array of floating point values in the Effect referened by
		/// this object.
		/// </summary>
		/// <param name="varName">the name of the variable to be set</param>
		/// <param name="floatValues">the value of the variabl to be set</param>
		public void SetFloats( string varName, float[] floatValues ) {
			// Sets the whole array in one call, as the array overload of SetValue.
			Effect.SetValue<float>( varName, floatValues );
		}

		/// <summary>
		/// Sets a Matrix value in the effect referenced by the object
		/// </summary>
		/// <param name="varName">the name of the variable to be set</param>
		/// <param name="matrix">a matrix to be set in the effect</param>
		public void SetMatrix( string varName, ref TELSABEX.Matrix4x4 matrix ) {
			SlimDX.Matrix temp;
			// Copied element by element with matching row and column names, so no transpose
			// happens here.
			temp.M11 = matrix.M11;
			temp.M12 = matrix.M12;
			temp.M13 = matrix.M13;
			temp.M14 = matrix.M14;
			temp.M21 = matrix.M21;
			temp.M22 = matrix.M22;
			temp.M23 = matrix.M23;
			temp.M24 = matrix.M24;
			temp.M31 = matrix.M31;
			temp.M32 = matrix.M32;
			temp.M33 = matrix.M33;
			temp.M34 = matrix.M34;
			temp.M41 = matrix.M41;
			temp.M42 = matrix.M42;
			temp.M43 = matrix.M43;
			temp.M44 = matrix.M44;
			Effect.SetValue<SlimDX.Matrix>( varName, temp );
		}

		/// <summary>
		/// Sets the Technique used in the effect.
		/// </summary>
		/// <param name="techniqueName">the name of the Technique that will be selected by the effect</param>
		public void SetTechnique( string techniqueName ) {
			// Selects the technique by name; an unknown name is not checked here.
			Effect.Technique = techniqueName;
		}

		/// <summary>
		/// Sets a texture variable in the effect to one which has previously been
		/// loaded and still exists. If the texture was not loaded or was not found,
		/// then the variable will be set to null.
		/// </summary>
		/// <param name="variableName">Name of the variable in the Effect to set the texture in</param>
		/// <param name="texName">texture key by which to look up the texture of interest in m_Textures
		/// if the texture is not found in the list, the variable will be set to null</param>
		public void SetTexture( string variableName, string texName ) {
			// if the texture is unavailable, set the variable to null
			if( false == m_Textures.ContainsKey( texName ) ) {
				Effect.SetTexture( variableName, null );
			} else {
				Effect.SetTexture( variableName, m_Textures[texName] );
			}
		}

		public SlimDX.Direct3D9.Effect Effect;
		private System.Collections.Generic.Dictionary<string, SlimDX.Direct3D9.Texture> m_Textures;
		public string WorldViewProjectionVarName;

	} // end class SlimDXEffectController... still inside namespace DorvoTor
} // end namespace DorvoTor
