/*
 * Texture sampling filter: nearest point or bilinear blending of neighbouring texels.
 */
namespace DorvoTor
{
    public enum FilterType
    {
        Point = 0,
        Bilinear = 1
    }
}
