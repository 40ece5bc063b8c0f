namespace A
{
    /// <summary>
    /// An entry with a path: XL is its name, Z its full path and DL its extension.
    /// </summary>
    public interface KUX
    {
        string XL { get; }
        string Z { get; }
        string DL { get; }
    }
}
