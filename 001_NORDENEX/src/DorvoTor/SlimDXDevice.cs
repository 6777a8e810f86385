/*
 * Wraps a Direct3D 9 hardware device through SlimDX and acts as the registry for every named GPU
 * resource. Textures and render targets share one name-to-Texture dictionary, and effects sit in a
 * name-to-controller dictionary. The same dictionary instances are handed to the 2D device, the 3D
 * device and each effect controller, so whatever is created or freed here is seen by all of them.
 * The current render target is tracked by name, and freeing or renaming a texture keeps that name
 * valid; a stack of names allows nested redirection. Pixel uploads and reads go through
 * WriteTexture and ReadPixels, which lock managed textures directly but route render targets
 * through a system-memory surface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace DorvoTor
{
    /// <summary>
    /// The Direct3D 9 device, through SlimDX. Owns the named textures, render targets and effects
    /// that its 2D and 3D devices share. Colour textures are 32-bit BGRA (A8R8G8B8), alpha
    /// textures one byte per pixel (A8); rows run top-down.
    /// </summary>
    class SlimDXDevice : BaseDevice
    {
        private Direct3D m_direct3D;
        private Device m_device;
        private Capabilities m_caps;
        /// <summary>
        /// Computed once in the constructor: whether the hardware accepts A8 textures with the
        /// X8R8G8B8 back buffer format.
        /// </summary>
        private bool m_supportsAlphaTextures;
        /// <summary>
        /// Used by the parameterless Present to pick which part of the back buffer to show and
        /// which window to show it in.
        /// </summary>
        private Control m_renderControl;

        private Dictionary<string, Texture> m_textures;              // textures and render targets by name
        private Dictionary<string, SlimDXEffectController> m_effects; // effects by name
        private SlimDXDevice2D m_device2D;
        private SlimDXDevice3D m_device3D;

        private string m_renderTarget;                               // current render target, empty = back buffer
        /// <summary>
        /// Holds names rather than surfaces, so a pushed target is looked up again on pop and can
        /// fail if it was freed in the meantime.
        /// </summary>
        private Stack<string> m_renderTargetStack;

        /// <summary>
        /// Creates the device on the control with a back buffer of width x height.
        /// </summary>
        public SlimDXDevice(Control renderControl, int width, int height, bool windowed)
        {
            m_renderControl = renderControl;
            m_direct3D = new Direct3D();
            // Capabilities of the first adapter's hardware device, read later by the
            // non-power-of-two and MaxTextureSize properties.
            m_caps = m_direct3D.GetDeviceCaps(0, DeviceType.Hardware);

            PresentParameters pp = new PresentParameters();
            pp.BackBufferWidth = width;
            pp.BackBufferHeight = height;
            // The back buffer has no alpha channel; this same format is used as the adapter format
            // in the A8 check below.
            pp.BackBufferFormat = Format.X8R8G8B8;
            pp.Windowed = windowed;
            pp.SwapEffect = SwapEffect.Discard;
            // D24S8 gives a 24-bit depth buffer and an 8-bit stencil buffer, which the Z and
            // stencil state methods act on.
            pp.EnableAutoDepthStencil = true;
            pp.AutoDepthStencilFormat = Format.D24S8;
            m_device = new Device(m_direct3D, 0, DeviceType.Hardware, renderControl.Handle,
                CreateFlags.HardwareVertexProcessing, pp);
            m_supportsAlphaTextures = m_direct3D.CheckDeviceFormat(0, DeviceType.Hardware, pp.BackBufferFormat,
                Usage.None, ResourceType.Texture, Format.A8);

            m_textures = new Dictionary<string, Texture>();
            m_effects = new Dictionary<string, SlimDXEffectController>();
            // Both sub-devices get the same dictionary instances, so textures and effects created
            // or freed here reach them at once. The 2D device starts with the back buffer size,
            // matching the empty render target name.
            m_device2D = new SlimDXDevice2D(m_device, width, height, m_textures, m_effects);
            m_device3D = new SlimDXDevice3D(m_device, m_textures, m_effects);
            m_renderTarget = string.Empty;
            m_renderTargetStack = new Stack<string>();

            // Default blending is source-over: with a source alpha of 0.25, the result is 25%
            // source plus 75% of what is already there.
            EnableAlphaBlending();
        }

        #region Create / Free existing

        public override bool FreeTexture(string texName)
        {
            Texture tex;
            if (!m_textures.TryGetValue(texName, out tex))
                return false;
            // Switching to the back buffer first stops the device drawing into the texture about
            // to be disposed. It also keeps m_renderTarget from naming a texture that no longer
            // exists.
            if (texName == m_renderTarget)
                SetRenderTarget(string.Empty);
            m_textures.Remove(texName);
            tex.Dispose();
            return true;
        }

        /// <summary>
        /// imgData holds width*height pixels: uints for TextureType.Color, bytes for
        /// TextureType.Alpha. A texture of the same name is replaced.
        /// </summary>
        public override unsafe ReturnCode CreateTexture(string texName, int width, int height, TextureType type, void* imgData)
        {
            Format format;
            // Unsupported types return before FreeTexture is called, so a failed call leaves any
            // existing texture of that name in place.
            switch (type)
            {
                case TextureType.Color:
                    format = Format.A8R8G8B8;
                    break;
                case TextureType.Alpha:
                    format = Format.A8;
                    break;
                default:
                    return ReturnCode.InvalidParameters;
            }
            // Freeing first disposes the old texture and, if it was the current render target,
            // moves rendering back to the back buffer.
            FreeTexture(texName);
            // One mip level in the managed pool, which can be locked for writing.
            Texture tex = new Texture(m_device, width, height, 1, Usage.None, format, Pool.Managed);
            m_textures[texName] = tex;
            // Rows are read tightly packed: a 64-pixel-wide colour image is 256 bytes per row, and
            // an alpha image is 64.
            return WriteTexture(tex, new Rectangle(0, 0, width, height), (byte*)imgData, width * BytesPerPixel(format));
        }

        /// <summary>
        /// Any image file that System.Drawing reads; the pixels are converted to 32-bit BGRA.
        /// </summary>
        public override unsafe ReturnCode CreateTexture(string texName, string fileName)
        {
            // Only an ArgumentException from the Bitmap constructor becomes InvalidData; any other
            // exception reaches the caller.
            Bitmap file;
            try
            {
                file = new Bitmap(fileName);
            }
            catch (ArgumentException)
            {
                return ReturnCode.InvalidData;
            }
            using (file)
            {
                // Locking as Format32bppArgb makes GDI+ convert from whatever format the file has.
                // Its bytes in memory run B, G, R, A, which is the layout of A8R8G8B8.
                BitmapData data = file.LockBits(new Rectangle(0, 0, file.Width, file.Height),
                    ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // The pointer is valid only while the bits are locked, so the texture is created
                // and filled before UnlockBits.
                ReturnCode r = CreateTexture(texName, file.Width, file.Height, TextureType.Color, data.Scan0.ToPointer());
                file.UnlockBits(data);
                return r;
            }
        }

        /// <summary>
        /// A render target of the same name is replaced. Its pixels are cleared to transparent black
        /// only when clear is true.
        /// </summary>
        public override ReturnCode CreateRenderTarget(string texName, int width, int height, bool clear)
        {
            FreeTexture(texName);
            // Render targets live in the default pool and cannot be locked, which is why reads and
            // writes below go through system-memory copies.
            Texture tex = new Texture(m_device, width, height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
            m_textures[texName] = tex;
            if (clear)
            {
                // The device's own target is saved and restored directly around the clear, so
                // m_renderTarget and the 2D device size are left untouched.
                using (Surface current = m_device.GetRenderTarget(0))
                using (Surface target = tex.GetSurfaceLevel(0))
                {
                    m_device.SetRenderTarget(0, target);
                    // Colour 0 is transparent black; the depth 1.0 and stencil 0 arguments have no
                    // effect because only the target is cleared.
                    m_device.Clear(ClearFlags.Target, 0, 1.0f, 0);
                    m_device.SetRenderTarget(0, current);
                }
            }
            return ReturnCode.Success;
        }

        public override ReturnCode RenameTexture(string oldName, string newName)
        {
            Texture tex;
            if (!m_textures.TryGetValue(oldName, out tex))
                return ReturnCode.NameNotFound;
            // Checked before anything is removed, so a failed rename changes nothing; renaming a
            // texture to its own name returns NameConflict.
            if (m_textures.ContainsKey(newName))
                return ReturnCode.NameConflict;
            m_textures.Remove(oldName);
            m_textures[newName] = tex;
            // Keeps the current render target name valid after the rename.
            if (m_renderTarget == oldName)
                m_renderTarget = newName;
            return ReturnCode.Success;
        }

        public override void FreeAllTextures()
        {
            // Switching to the back buffer first means no disposed texture stays bound as the
            // render target.
            SetRenderTarget(string.Empty);
            foreach (Texture tex in m_textures.Values)
                tex.Dispose();
            m_textures.Clear();
        }

        #endregion

        #region Device state

        public override void EnableAlphaBlending()
        {
            m_device.SetRenderState(RenderState.AlphaBlendEnable, true);
            m_device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
            m_device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
        }

        /// <summary>
        /// Only the enable flag is cleared. A later EnableAlphaBlending sets the source-over
        /// factors again, undoing any SetBlendFactor change.
        /// </summary>
        public override void DisableAlphaBlending()
        {
            m_device.SetRenderState(RenderState.AlphaBlendEnable, false);
        }

        public override bool ConditionallySupportsNonPower2Textures
        {
            get
            {
                // In Direct3D 9, Pow2 together with NonPow2Conditional means non-power-of-two
                // sizes work only under restrictions.
                const TextureCaps conditional = TextureCaps.Pow2 | TextureCaps.NonPow2Conditional;
                return (m_caps.TextureCaps & conditional) == conditional;
            }
        }

        public override void BeginScene(bool clearZBuffer, bool clearBackBuffer, bool clearStencilBuffer, Color clearColor)
        {
            // Clearing happens before BeginScene; with all three flags false, nothing is cleared.
            Clear(clearZBuffer, clearBackBuffer, clearStencilBuffer, clearColor);
            m_device.BeginScene();
        }

        public override void EndScene(bool present)
        {
            // Present runs only after the scene has been closed.
            m_device.EndScene();
            if (present)
                Present();
        }

        public override void Clear(bool clearZBuffer, bool clearBackBuffer, bool clearStencilBuffer, Color clearColor)
        {
            ClearFlags flags = ClearFlags.None;
            if (clearZBuffer)
                flags |= ClearFlags.ZBuffer;
            if (clearBackBuffer)
                flags |= ClearFlags.Target;
            if (clearStencilBuffer)
                flags |= ClearFlags.Stencil;
            // Depth is cleared to 1.0 and stencil to 0. For example, clearZBuffer and
            // clearBackBuffer true give ZBuffer | Target, and with no flags the call is skipped.
            if (flags != ClearFlags.None)
                m_device.Clear(flags, clearColor.ToArgb(), 1.0f, 0);
        }

        public override bool ZBufferWriteEnable
        {
            // The render state comes back as an integer, and any non-zero value counts as enabled.
            get { return m_device.GetRenderState(RenderState.ZWriteEnable) != 0; }
            set { m_device.SetRenderState(RenderState.ZWriteEnable, value); }
        }

        public override void DisableDepthStencil()
        {
            m_device.SetRenderState(RenderState.ZEnable, false);
        }

        public override void EnableDepthStencil()
        {
            m_device.SetRenderState(RenderState.ZEnable, true);
        }

        public override void EnableStencilBuffer()
        {
            m_device.SetRenderState(RenderState.StencilEnable, true);
        }

        public override void DisableStencilBuffer()
        {
            m_device.SetRenderState(RenderState.StencilEnable, false);
        }

        public override void SetStencilPassOp(StencilOp op)
        {
            // StencilOp has the Direct3D values.
            m_device.SetRenderState(RenderState.StencilPass, (StencilOperation)op);
        }

        public override void SetStencilFunction(CompareFunc func, int reference)
        {
            m_device.SetRenderState(RenderState.StencilFunc, (Compare)func);
            m_device.SetRenderState(RenderState.StencilRef, reference);
        }

        public override void SetBlendFactor(BlendFactor source, BlendFactor destination)
        {
            m_device.SetRenderState(RenderState.SourceBlend, (Blend)source);
            m_device.SetRenderState(RenderState.DestinationBlend, (Blend)destination);
        }

        public override void SetFillMode(FillMode fillMode)
        {
            // Every value other than Wireframe maps to Solid.
            m_device.SetRenderState(RenderState.FillMode, fillMode == FillMode.Wireframe ?
                SlimDX.Direct3D9.FillMode.Wireframe : SlimDX.Direct3D9.FillMode.Solid);
        }

        /// <summary>
        /// For example, a CullMode with value 0 becomes Cull value 1, which is None.
        /// </summary>
        public override void SetCullMode(CullMode cm)
        {
            // Direct3D counts None, Clockwise, Counterclockwise from 1 instead of 0.
            m_device.SetRenderState(RenderState.CullMode, (Cull)((int)cm + 1));
        }

        #endregion

        #region Render target

        public override void PushRenderTarget()
        {
            // Stores the current name, empty for the back buffer; nothing is switched until
            // PopRenderTarget.
            m_renderTargetStack.Push(m_renderTarget);
        }

        /// <summary>
        /// False when nothing was pushed, or the pushed render target no longer exists.
        /// </summary>
        public override bool PopRenderTarget()
        {
            if (m_renderTargetStack.Count == 0)
                return false;
            // The name is popped even when SetRenderTarget fails, and in that case the device
            // stays on its current target.
            return SetRenderTarget(m_renderTargetStack.Pop()) == ReturnCode.Success;
        }

        /// <summary>
        /// A null or empty name selects the back buffer. The 2D device is told the new size.
        /// </summary>
        public override ReturnCode SetRenderTarget(string texName)
        {
            Surface target;
            if (string.IsNullOrEmpty(texName))
            {
                // Back buffer 0 of swap chain 0.
                target = m_device.GetBackBuffer(0, 0);
            }
            else
            {
                Texture tex;
                if (!m_textures.TryGetValue(texName, out tex))
                    return ReturnCode.NameNotFound;
                // A texture that exists but lacks render-target usage is refused, and the current
                // target is left unchanged.
                if (!IsRenderTarget(tex))
                    return ReturnCode.InvalidObjectType;
                target = tex.GetSurfaceLevel(0);
            }
            // The Surface wrapper is only needed while the device is given it and its size is
            // read, so it is released at the end of the block.
            using (target)
            {
                m_device.SetRenderTarget(0, target);
                // The 2D device draws in the target's pixel coordinates, so it is given the new
                // width and height.
                m_device2D.SetNewRenderTargetSize(target.Description.Width, target.Description.Height);
            }
            // Null is stored as empty so that FreeTexture and RenameTexture see the back buffer as
            // the empty string.
            m_renderTarget = texName ?? string.Empty;
            return ReturnCode.Success;
        }

        #endregion

        #region Effects

        /// <summary>
        /// An effect of the same name is replaced.
        /// </summary>
        public override ReturnCode CreateEffect(string effectName, string effectCode, out string compilationErrors)
        {
            // Any old effect of this name is freed before compiling, so if the new code fails the
            // name is left with no effect. A NameNotFound result from this call is ignored.
            FreeEffect(effectName);
            Effect effect;
            try
            {
                effect = Effect.FromString(m_device, effectCode, ShaderFlags.None);
            }
            catch (SlimDX.SlimDXException e)
            {
                // The exception message is returned as the compiler output.
                compilationErrors = e.Message;
                return ReturnCode.InvalidData;
            }
            compilationErrors = string.Empty;
            // Each controller receives the same shared texture dictionary instance as the
            // sub-devices.
            m_effects[effectName] = new SlimDXEffectController(effect, m_textures);
            return ReturnCode.Success;
        }

        public override ReturnCode FreeEffect(string effectName)
        {
            SlimDXEffectController ec;
            if (!m_effects.TryGetValue(effectName, out ec))
                return ReturnCode.NameNotFound;
            // The 2D device drops its active effect before disposal, so it never holds a disposed
            // effect.
            if (m_device2D.ActiveEffectName == effectName)
                m_device2D.SetActiveEffect(null);
            m_effects.Remove(effectName);
            ec.Effect.Dispose();
            return ReturnCode.Success;
        }

        public override ReturnCode SetEffectWVPMatrixName(string effectName, string variableName)
        {
            SlimDXEffectController ec;
            if (!m_effects.TryGetValue(effectName, out ec))
                return ReturnCode.NameNotFound;
            // The variable name is stored as given; nothing checks that the effect declares it.
            ec.WorldViewProjectionVarName = variableName;
            return ReturnCode.Success;
        }

        /// <summary>
        /// Null for an unknown name.
        /// </summary>
        public override EffectController GetEffectController(string effectName)
        {
            SlimDXEffectController ec;
            // On a miss, TryGetValue leaves ec null, and that null is returned.
            m_effects.TryGetValue(effectName, out ec);
            return ec;
        }

        #endregion

        #region Texture state

        public override bool SupportsAlphaTextures
        {
            get { return m_supportsAlphaTextures; }
        }

        public override bool SupportsNonPower2Textures
        {
            // True only when neither cap bit is set, meaning sizes are unrestricted. A device
            // reporting Pow2 alone gives false here and false for the conditional property too.
            get { return (m_caps.TextureCaps & (TextureCaps.Pow2 | TextureCaps.NonPow2Conditional)) == 0; }
        }

        public override Size MaxTextureSize
        {
            get { return new Size(m_caps.MaxTextureWidth, m_caps.MaxTextureHeight); }
        }

        public override bool TextureExists(string texName)
        {
            return m_textures.ContainsKey(texName);
        }

        public override Size GetTextureDimensions(string texName)
        {
            Texture tex;
            if (!m_textures.TryGetValue(texName, out tex))
                return Size.Empty;
            // Level 0 is the only level, since every texture here is created with one mip level.
            SurfaceDescription desc = tex.GetLevelDescription(0);
            return new Size(desc.Width, desc.Height);
        }

        /// <summary>
        /// Alpha textures are returned as uints with the alpha in the top byte.
        /// </summary>
        public override unsafe ReturnCode GetTextureData(string texName, uint* outData)
        {
            // outData needs room for width*height uints in either format, because alpha pixels are
            // widened to four bytes.
            Texture tex;
            if (!m_textures.TryGetValue(texName, out tex))
                return ReturnCode.NameNotFound;
            SurfaceDescription desc = tex.GetLevelDescription(0);
            if (IsRenderTarget(tex))
            {
                // Render targets cannot be locked: they are read through a system-memory copy.
                using (Surface target = tex.GetSurfaceLevel(0))
                using (Surface copy = Surface.CreateOffscreenPlain(m_device, desc.Width, desc.Height, desc.Format, Pool.SystemMemory))
                {
                    // Copies the render target's pixels into a system-memory surface of the same
                    // size and format, which can then be locked.
                    m_device.GetRenderTargetData(target, copy);
                    ReadPixels(copy.LockRectangle(LockFlags.ReadOnly), desc, outData);
                    copy.UnlockRectangle();
                }
            }
            else
            {
                ReadPixels(tex.LockRectangle(0, LockFlags.ReadOnly), desc, outData);
                tex.UnlockRectangle(0);
            }
            return ReturnCode.Success;
        }

        /// <summary>
        /// pixels holds the whole texture, in its own format (see CreateTexture).
        /// </summary>
        public override unsafe ReturnCode UpdateTextureData(string texName, uint* pixels)
        {
            // pixels is read with a tight pitch of width times the format's bytes per pixel,
            // whatever its declared type.
            Texture tex;
            if (!m_textures.TryGetValue(texName, out tex))
                return ReturnCode.NameNotFound;
            SurfaceDescription desc = tex.GetLevelDescription(0);
            return WriteTexture(tex, new Rectangle(0, 0, desc.Width, desc.Height), (byte*)pixels,
                desc.Width * BytesPerPixel(desc.Format));
        }

        /// <summary>
        /// imgData holds a whole texture-sized image; only its pixels inside r, clipped to the
        /// texture, are copied.
        /// </summary>
        public override unsafe ReturnCode UpdateTextureRectangle(string texName, Rectangle r, void* imgData)
        {
            Texture tex;
            if (!m_textures.TryGetValue(texName, out tex))
                return ReturnCode.NameNotFound;
            SurfaceDescription desc = tex.GetLevelDescription(0);
            // Clipping example: a 100x100 texture with r = (90, 90, 20, 20) gives r = (90, 90, 10,
            // 10). A rectangle fully outside becomes empty, and nothing is written.
            r.Intersect(new Rectangle(0, 0, desc.Width, desc.Height));
            if (r.IsEmpty)
                return ReturnCode.Success;
            int bpp = BytesPerPixel(desc.Format);
            // The source pointer moves to r's top-left pixel in the full image. For that example
            // in colour, it moves (90*100 + 90)*4 = 36360 bytes in, with rows 400 bytes apart.
            return WriteTexture(tex, r, (byte*)imgData + (r.Y * desc.Width + r.X) * bpp, desc.Width * bpp);
        }

        public override string[] GetTextureNames()
        {
            // Returns a copy of the names, so the caller can free textures while iterating over
            // it.
            return new List<string>(m_textures.Keys).ToArray();
        }

        public override bool IsRenderTarget(string texName)
        {
            Texture tex;
            return m_textures.TryGetValue(texName, out tex) && IsRenderTarget(tex);
        }

        #endregion

        #region Presentation

        /// <summary>
        /// Shows the part of the back buffer that the render control covers.
        /// </summary>
        public override void Present()
        {
            // ClientRectangle starts at (0, 0), so the top-left, client-sized part of the back
            // buffer is shown.
            Present(m_renderControl.ClientRectangle, m_renderControl);
        }

        public override void Present(Rectangle srcRect, Control control)
        {
            // The destination has the source size and sits at the window's origin, so nothing is
            // scaled.
            m_device.Present(srcRect, new Rectangle(Point.Empty, srcRect.Size), control.Handle);
        }

        #endregion

        public override void Dispose()
        {
            // Effects and textures are disposed first, then the sub-devices, then the device, and
            // Direct3D last, so each resource goes before the device that created it.
            foreach (SlimDXEffectController ec in m_effects.Values)
                ec.Effect.Dispose();
            m_effects.Clear();
            FreeAllTextures();
            m_device2D.Dispose();
            m_device3D.Dispose();
            m_device.Dispose();
            m_direct3D.Dispose();
        }

        #region Devices

        public override BaseDevice2D Device2D
        {
            get { return m_device2D; }
        }

        public override BaseDevice3D Device3D
        {
            get { return m_device3D; }
        }

        #endregion

        #region Pixel copies

        private static int BytesPerPixel(Format format)
        {
            // A8 is one byte per pixel; the only other format this class creates, A8R8G8B8, is
            // four.
            return format == Format.A8 ? 1 : 4;
        }

        private static bool IsRenderTarget(Texture tex)
        {
            // Render-target textures are recognised by the usage flag they were created with.
            return (tex.GetLevelDescription(0).Usage & Usage.RenderTarget) != 0;
        }

        private static unsafe void CopyRows(byte* src, int srcPitch, byte* dst, int dstPitch, int rowBytes, int rows)
        {
            // Copies row by row because locked surfaces may pad their rows. Source and destination
            // pitches can differ, and only rowBytes of each row are copied.
            for (int y = 0; y < rows; y++)
                Buffer.MemoryCopy(src + y * srcPitch, dst + y * dstPitch, rowBytes, rowBytes);
        }

        /// <summary>
        /// Writes the rectangle r of the texture from src, whose rows are srcPitch bytes apart.
        /// </summary>
        private unsafe ReturnCode WriteTexture(Texture tex, Rectangle r, byte* src, int srcPitch)
        {
            SurfaceDescription desc = tex.GetLevelDescription(0);
            // Bytes per row of r: for example, 10 colour pixels take 40 bytes.
            int rowBytes = r.Width * BytesPerPixel(desc.Format);
            if (IsRenderTarget(tex))
            {
                // Render targets cannot be locked: the pixels go through a system-memory copy,
                // which first takes the current contents when only a part is written.
                using (Surface target = tex.GetSurfaceLevel(0))
                using (Surface copy = Surface.CreateOffscreenPlain(m_device, desc.Width, desc.Height, desc.Format, Pool.SystemMemory))
                {
                    // Only a partial write needs the current contents read back first. A full-size
                    // write overwrites every pixel, so the read is skipped.
                    if (r.Width != desc.Width || r.Height != desc.Height)
                        m_device.GetRenderTargetData(target, copy);
                    // Locking just r makes the data pointer start at r's top-left pixel.
                    SlimDX.DataRectangle dr = copy.LockRectangle(r, LockFlags.None);
                    CopyRows(src, srcPitch, (byte*)dr.Data.DataPointer, dr.Pitch, rowBytes, r.Height);
                    copy.UnlockRectangle();
                    // The whole system-memory surface is then copied up to the render target.
                    m_device.UpdateSurface(copy, target);
                }
            }
            else
            {
                SlimDX.DataRectangle dr = tex.LockRectangle(0, r, LockFlags.None);
                CopyRows(src, srcPitch, (byte*)dr.Data.DataPointer, dr.Pitch, rowBytes, r.Height);
                tex.UnlockRectangle(0);
            }
            return ReturnCode.Success;
        }

        private static unsafe void ReadPixels(SlimDX.DataRectangle dr, SurfaceDescription desc, uint* outData)
        {
            byte* src = (byte*)dr.Data.DataPointer;
            // Colour textures are already four bytes per pixel and are copied row by row into
            // tightly packed output.
            if (desc.Format != Format.A8)
            {
                CopyRows(src, dr.Pitch, (byte*)outData, desc.Width * 4, desc.Width * 4, desc.Height);
                return;
            }
            // Each A8 byte becomes the top byte of a uint with zero colour bits: for example, 0x80
            // gives 0x80000000.
            for (int y = 0; y < desc.Height; y++)
                for (int x = 0; x < desc.Width; x++)
                    outData[y * desc.Width + x] = (uint)src[y * dr.Pitch + x] << 24;
        }

        #endregion
    }
}
