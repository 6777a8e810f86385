namespace DorvoTor
{
    /// <summary>
    /// Source and destination factors of the blend; the values are those of Direct3D 9.
    /// </summary>
    public enum BlendFactor
    {
        Zero = 1,
        One = 2
    }
}
