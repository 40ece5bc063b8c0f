namespace A
{
    /// <summary>
    /// The operation that a connection's FL runs (open LL, the backup's Z, a download sync), and
    /// Removed (the name 003's hub gives it), the action in whose task the hub joins its device.
    /// </summary>
    public enum FUQ
    {
        LL = 0,
        Z = 1,
        DOWNLOAD = 2,
        Removed = 3,
    }
}
