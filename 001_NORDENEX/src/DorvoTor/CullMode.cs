/*
 * Names the triangle winding to cull; None keeps both windings.
 */
namespace DorvoTor
{
    public enum CullMode
    {
        None = 0,
        Clockwise = 1,
        CounterClockwise = 2
    };
}
