namespace A
{
    /// <summary>
    /// A source that is synced and loaded (the readable twin is Tasks.ISyncSource); WL holds its
    /// sync settings.
    /// </summary>
    public interface CIN : HIN, FIN
    {
        UIN WL { get; }
    }
}
