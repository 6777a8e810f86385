// Stand-in for SlimDX / Direct3D 9 (effects and shaders: any code is accepted, nothing is run).
using System;

namespace SlimDX.Direct3D9
{
    public class PixelShader { }

    public class VertexShader { }

    public class EffectHandle
    {
        private readonly string m_name;

        private EffectHandle(string name)
        {
            m_name = name;
        }

        public static implicit operator EffectHandle(string name)
        {
            return new EffectHandle(name);
        }

        public override string ToString() { return m_name; }
    }

    public class Effect : IDisposable
    {
        public static Effect FromString(Device device, string sourceData, ShaderFlags flags)
        {
            // Any source text gives an effect and nothing is compiled, whereas SlimDX throws on
            // HLSL that does not compile.
            return new Effect();
        }

        public EffectHandle Technique { get; set; }

        /// <summary>Returns the number of passes.</summary>
        public int Begin(FX flags) { return 1; }
        public void BeginPass(int pass) { }
        public void EndPass() { }
        public void End() { }
        public void SetValue<T>(EffectHandle parameter, T value) where T : struct { }
        public void SetValue<T>(EffectHandle parameter, T[] values) where T : struct { }
        public void SetTexture(EffectHandle parameter, BaseTexture texture) { }
        public void Dispose() { }
    }
}
