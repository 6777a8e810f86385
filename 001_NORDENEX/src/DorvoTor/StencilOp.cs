/*
 * Stencil operations whose values jump from Zero at 2 to Increment at 7.
 */
namespace DorvoTor
{
    public enum StencilOp
    {
        Keep = 1,
        Zero,
        Increment = 7,
        Decrement,
    }
}
