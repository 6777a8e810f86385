// Stand-in for SlimDX / Direct3D 9 (the device: keeps state and surfaces; drawing and presenting do nothing).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SlimDX.Direct3D9
{
    public class Capabilities
    {
        public TextureCaps TextureCaps;
        public int MaxTextureWidth;
        public int MaxTextureHeight;
    }

    public class PresentParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public bool Windowed;
        public SwapEffect SwapEffect;
        public bool EnableAutoDepthStencil;
        public Format AutoDepthStencilFormat;
    }

    public class Direct3D : IDisposable
    {
        /// <summary>Non-power-of-two textures without conditions (no Pow2 flag), alpha textures.</summary>
        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            // The capabilities are fixed for any adapter and device type, whereas Direct3D reports
            // those of the installed hardware.
            return new Capabilities { TextureCaps = TextureCaps.Alpha, MaxTextureWidth = 4096, MaxTextureHeight = 4096 };
        }

        public bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat)
        {
            // Every format and usage is reported as supported, whereas Direct3D answers per
            // adapter and format.
            return true;
        }

        public void Dispose() { }
    }

    public class Device : IDisposable
    {
        private readonly Surface m_backBuffer;
        private Surface m_renderTarget;
        private readonly Dictionary<RenderState, int> m_states = new Dictionary<RenderState, int>();
        private readonly Dictionary<TransformState, Matrix> m_transforms = new Dictionary<TransformState, Matrix>();

        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
        {
            PresentParameters pp = presentParameters[0];
            m_backBuffer = new Surface(pp.BackBufferWidth, pp.BackBufferHeight, pp.BackBufferFormat, Usage.RenderTarget, Pool.Default);
            m_renderTarget = m_backBuffer;
            m_states[RenderState.CullMode] = (int)Cull.Counterclockwise;
            m_states[RenderState.ZEnable] = pp.EnableAutoDepthStencil ? 1 : 0;
            m_states[RenderState.ZWriteEnable] = 1;
        }

        public VertexFormat VertexFormat { get; set; }
        public PixelShader PixelShader { get; set; }
        public VertexShader VertexShader { get; set; }

        public int GetRenderState(RenderState state)
        {
            int value;
            m_states.TryGetValue(state, out value);
            return value;
        }

        public void SetRenderState<T>(RenderState state, T value) where T : struct
        {
            m_states[state] = Convert.ToInt32(value);
        }

        public Matrix GetTransform(TransformState state)
        {
            Matrix m;
            return m_transforms.TryGetValue(state, out m) ? m : Matrix.Identity;
        }

        public void SetTransform(TransformState state, Matrix value) { m_transforms[state] = value; }

        public Surface GetBackBuffer(int swapChain, int backBuffer) { return m_backBuffer; }
        public Surface GetRenderTarget(int index) { return m_renderTarget; }
        public void SetRenderTarget(int index, Surface target) { m_renderTarget = target; }

        /// <summary>Copies a render target into a system-memory surface of the same size and format.</summary>
        public void GetRenderTargetData(Surface renderTarget, Surface destinationSurface)
        {
            // Pools, sizes and formats go unchecked and the whole byte array is copied, whereas
            // Direct3D fails the call unless the destination is a matching system-memory surface.
            Buffer.BlockCopy(renderTarget.Bits, 0, destinationSurface.Bits, 0, renderTarget.Bits.Length);
        }

        /// <summary>Copies a system-memory surface into a surface of the same size and format.</summary>
        public void UpdateSurface(Surface source, Surface destination)
        {
            Buffer.BlockCopy(source.Bits, 0, destination.Bits, 0, source.Bits.Length);
        }

        public void SetTexture(int sampler, BaseTexture texture) { }
        public void SetStreamSource(int stream, VertexBuffer vertexBuffer, int offsetInBytes, int stride) { }
        /// <summary>
        /// Setting textures and streams, drawing, clearing, scenes and presenting have empty bodies
        /// here, so no pixel of any surface changes, unlike Direct3D.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, int primitiveCount, T[] data) where T : struct { }
        public void DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount) { }
        public void Clear(ClearFlags clearFlags, int color, float zdepth, int stencil) { }
        public void BeginScene() { }
        public void EndScene() { }
        public void Present() { }
        public void Present(Rectangle sourceRectangle, Rectangle destinationRectangle, IntPtr windowOverride) { }
        public void Dispose() { }
    }
}
