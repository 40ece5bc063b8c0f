namespace A
{
    /// <summary>
    /// AL is true when the entry is read-only.
    /// </summary>
    public interface HUX
    {
        bool AL { get; }
    }
}
