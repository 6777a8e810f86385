namespace DorvoTor
{
    /// <summary>
    /// Comparison used by the stencil test; the values are those of Direct3D 9.
    /// </summary>
    public enum CompareFunc
    {
        Never = 1,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }
}
