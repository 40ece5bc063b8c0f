namespace A
{
    /// <summary>
    /// Outcome of a sync (SyncCompletedEventArgs.Result, KMN.ZW); the readable
    /// SyncCompletedEventArgs named it SyncOutcome.
    /// </summary>
    public enum PRN : int
    {
        Unknown = 0,
        Success = 1,
        Failed = 2,
        Canceled = 3,
        TimedOut = 4
    }
}
