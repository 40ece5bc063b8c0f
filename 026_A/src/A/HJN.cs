namespace A
{
    /// <summary>
    /// A scheduler running several tasks at once (EMN); OL is the number of slots.
    /// </summary>
    public interface HJN : TJN
    {
        int OL { get; set; }
    }
}
