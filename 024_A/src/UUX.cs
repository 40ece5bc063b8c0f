namespace A
{
    /// <summary>
    /// An item of a file system: OL is its kind, TL its parent directory.
    /// </summary>
    public interface UUX : YUX, KUX
    {
        CUX OL { get; }
        NUX TL { get; }
    }
}
