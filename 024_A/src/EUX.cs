namespace A
{
    /// <summary>
    /// Length of an entry in bytes.
    /// </summary>
    public interface EUX
    {
        long JL { get; }
    }
}
