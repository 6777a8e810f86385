/*
 * Classifies textures as color or alpha data, or as color or depth render targets.
 */
namespace DorvoTor
{
    public enum TextureType
    {
        Color = 0,
        ColorRenderTarget = 1,
        DepthRenderTarget = 2,
        Alpha = 3
    }
}
