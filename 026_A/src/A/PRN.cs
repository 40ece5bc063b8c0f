namespace A
{
    /// <summary>
    /// Outcome of a sync (SyncCompletedEventArgs.Result, KMN.ZW); the readable
    /// SyncCompletedEventArgs named it SyncOutcome. The other names are the ones the parts set
    /// and compare (005, 016, 017, 028), each joined to the outcome its caller means; Changed
    /// and Unchanged (017) are two successful outcomes kept apart.
    /// </summary>
    public enum PRN : int
    {
        Unknown = 0,
        Success = 1,
        Succeeded = Success,
        Successful = Success,
        Succeed = Success,
        Ok = Success,
        EntryCountDone = Success,
        I = Success,
        WP = Success,
        Failed = 2,
        Failure = Failed,
        Error = Failed,
        Exception = Failed,
        LA = Failed,
        // 006's name for a failed list sync.
        Z = Failed,
        Canceled = 3,
        Cancelled = Canceled,
        Cancel = Canceled,
        CancelledByUser = Canceled,
        QA = Canceled,
        // 006's name for a cancelled list sync.
        PL = Canceled,
        // 016's WWO names: BL for an upload, removal or job that ended well (set after the copy,
        // tested before the track is written into the photo database), AL for one that was
        // cancelled (its entry is taken out again and the state kept, not overwritten with BL).
        BL = Succeeded,
        AL = Canceled,
        TimedOut = 4,
        Changed = 5,
        Unchanged = 6
    }
}
