namespace A
{
    /// <summary>
    /// A deletable entry whose parent is a writable directory.
    /// </summary>
    public interface ZUX : UUX
    {
        new AUX TL { get; }
    }
}
