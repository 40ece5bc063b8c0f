namespace A
{
    /// <summary>
    /// How the engine's database object (YCV.DL) takes the bytes it is given; the library only
    /// passes I.
    /// </summary>
    internal enum ZCV
    {
        I = 0
    }
}
