/*
 * Assigns effect variables by name, from booleans and floats up to matrices and textures given by
 * name, and selects the technique to use.
 */
using TELSABEX;

namespace DorvoTor
{
    interface EffectController
    {
        void SetBoolean(string varName, bool val);
        void SetFloat(string varName, float val);
        void SetFloat4(string varName, float4 val);
        void SetFloats(string varName, float[] floatValues);
        void SetMatrix(string varName, ref Matrix4x4 matrix);
        void SetTechnique(string techniqueName);
        void SetTexture(string varName, string texName);
    }
}
