namespace A
{
    /// <summary>
    /// The operation that a connection's FL runs (open LL, the backup's Z, a download sync), and
    /// Removed, the change that a removed device reports.
    /// </summary>
    public enum FUQ
    {
        LL = 0,
        Z = 1,
        DOWNLOAD = 2,
        Removed = 3,
    }
}
