/*
 * Chooses between filled polygons and wireframe edges when rasterizing.
 */
namespace DorvoTor
{
    public enum FillMode
    {
        Solid = 0,
        Wireframe = 1
    }
}
