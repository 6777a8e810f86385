/*
 * Defines the abstract contract for a rendering device. Textures, render targets and effects are
 * all addressed by string name, and many operations report a ReturnCode instead of throwing. Only
 * the Bitmap overload of CreateTexture has a body: it checks the pixel format, locks the bitmap's
 * pixels and forwards the raw pointer to the pointer-based CreateTexture that each subclass
 * supplies. Scene drawing is opened and closed with BeginScene and EndScene, which take clear and
 * present flags. Dimension-specific drawing is reached through the Device2D and Device3D
 * properties, and cleanup goes through an abstract Dispose.
 */
using System;
using System.Drawing;

namespace DorvoTor
{
    abstract class BaseDevice : IDisposable
    {
        #region Abstract functions

        #region Create / Free existing

        public abstract bool FreeTexture(string texName);
        /// <summary>
        /// The Bitmap overload below feeds into this overload, always with TextureType.Color.
        /// </summary>
        public abstract unsafe ReturnCode CreateTexture(string texName, int width, int height, TextureType type, void* imgData);
        /// <summary>
        /// Accepts only 32-bit ARGB or RGB bitmaps because the locked scan lines are passed on
        /// unconverted as colour data; any other format returns InvalidData before anything is
        /// locked.
        /// </summary>
        public virtual unsafe ReturnCode CreateTexture(string texName, System.Drawing.Bitmap bitmap)
        {
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb &&
                bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                return ReturnCode.InvalidData;

            // The lock covers the whole image, so Scan0 points at the first of all width × height
            // pixels.
            System.Drawing.Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            // Locks in the bitmap's own format so the pixels are exposed as stored, and the
            // pointer stays valid only until UnlockBits.
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(rect,
                System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);

            // Whatever implements the pointer overload has to finish reading imgData before it
            // returns, because the bitmap is unlocked straight after this call.
            ReturnCode r = CreateTexture(texName, bitmap.Width, bitmap.Height, TextureType.Color, data.Scan0.ToPointer());

            // The lock is released before the inner call's result is passed back to the caller.
            bitmap.UnlockBits(data);
            return r;
        }
        public abstract ReturnCode CreateTexture(string texName, string fileName);
        public abstract ReturnCode CreateRenderTarget(string texName, int width, int height, bool clear);
        public abstract ReturnCode RenameTexture(string oldName, string newName);
        public abstract void FreeAllTextures();
        #endregion

        #region Device state

        public abstract void EnableAlphaBlending();
        public abstract void DisableAlphaBlending();
        public abstract bool ConditionallySupportsNonPower2Textures { get; }
        public abstract void BeginScene(bool clearZBuffer, bool clearBackBuffer, bool clearStencilBuffer, Color clearColor);
        public abstract void EndScene(bool present);
        public abstract unsafe void Clear(bool clearZBuffer, bool clearBackBuffer, bool clearStencilBuffer, Color clearColor);
        public abstract bool ZBufferWriteEnable { get; set; }
        public abstract void DisableDepthStencil();
        public abstract void EnableDepthStencil();
        public abstract void EnableStencilBuffer();
        public abstract void DisableStencilBuffer();
        public abstract void SetStencilPassOp(StencilOp op);
        /// <summary>
        /// Sets the comparison function used used when comparing an object against the stencil buffer.
        /// If comparison passes, the 'reference' value is written to the buffer using passOp.
        /// </summary>
        /// <param name="func">The comparison function</param>
        /// <param name="reference">The value to write to the stencil buffer when the test passes</param>
        public abstract void SetStencilFunction(CompareFunc func, int reference);

        #endregion

        #region Render target
        public abstract void PushRenderTarget();
        public abstract bool PopRenderTarget();
        public abstract ReturnCode SetRenderTarget(string texName);
        #endregion

        #region Effects
        public abstract ReturnCode CreateEffect(string effectName, string effectCode, out string compilationErrors);
        public abstract ReturnCode FreeEffect(string effectName);
        public abstract ReturnCode SetEffectWVPMatrixName(string effectName, string variableName);
        public abstract EffectController GetEffectController(string effectName);
        #endregion

        #region Texture state
        public abstract bool SupportsAlphaTextures { get; }
        public abstract bool SupportsNonPower2Textures { get; }
        public abstract Size MaxTextureSize { get; }
        public abstract bool TextureExists(string texName);
        /// <summary>
        /// Returns the dimensions of the texture
        /// </summary>
        /// <param name="texName"></param>
        /// <returns>Dimensions, 0x0 if texture doesn't exist</returns>
        public abstract Size GetTextureDimensions(string texName);
        public abstract unsafe ReturnCode GetTextureData(string texName, uint* outData);
        public abstract unsafe ReturnCode UpdateTextureData(string texName, uint* pixels);
        /// <summary>
        /// Updates a part of a texture with updated pixel data
        /// </summary>
        /// <param name="texName">Texture to update</param>
        /// <param name="r">Region in texture</param>
        /// <param name="imgData">New pixel data</param>
        /// <returns></returns>
        public abstract unsafe ReturnCode UpdateTextureRectangle(string texName, Rectangle r, void* imgData);
        public abstract string[] GetTextureNames();
        public abstract bool IsRenderTarget(string texName);
        #endregion

        #region Presentation
        public abstract void Present();
        public abstract void Present(Rectangle srcRect, System.Windows.Forms.Control control);
        #endregion

        #region Device state

        public abstract void SetBlendFactor(BlendFactor source, BlendFactor destination);
        public abstract void SetFillMode(FillMode fillMode);
        public abstract void SetCullMode(CullMode cm);

        #endregion

        public abstract void Dispose();

        #endregion

        #region Devices
        public abstract BaseDevice2D Device2D { get; }
        public abstract BaseDevice3D Device3D { get; }
        #endregion
    }
}
