namespace A
{
    /// <summary>
    /// What a stream's progress can be known from: I = nothing, Cached = a caching stream,
    /// Memory = data already at hand (LL is the name ProgressQuery uses for it).
    /// </summary>
    public enum HKN
    {
        I,
        Cached,
        Memory,
        LL = Memory,
    }
}
