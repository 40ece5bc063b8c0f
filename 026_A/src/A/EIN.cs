namespace A
{
    /// <summary>
    /// How the last sync of a HIN went (the readable twin is Tasks.SyncStatus, which has no
    /// failure). The short names are the ones the parts' code sets: I while a sync runs, Z once
    /// it succeeded, DL once it failed (005's DML); inProgress, Uptodate and Failed in 005's lists.
    /// </summary>
    public enum EIN : int
    {
        None = 0,
        Pending = 1,
        Running = 2,
        I = Running,
        inProgress = Running,
        Completed = 3,
        Z = Completed,
        Uptodate = Completed,
        Cancelled = 4,
        Failed = 5,
        DL = Failed,
        // The names 025's device model (RWN), 003 and 016 set: before any sync, while it runs,
        // once it succeeded, once it failed.
        Unknown = None,
        Syncing = Running,
        Resolved = Completed,
        Broken = Failed,
        // The names 005's backup device, 006 and 007 set: a list cleared and not yet loaded; while
        // a load or backup runs; once it succeeded; once it failed.
        OutOfDate = None,
        Executing = Running,
        JU = Running,
        BackupStarted = Running,
        Successful = Completed,
        Synced = Completed,
        IVL = Completed,
        BackupCompleted = Completed,
        Faild = Failed,
        QVL = Failed,
        PL = Failed,
        // The names 017's sync objects set: before any sync, once it failed.
        NotSynced = None,
        Error = Failed,
        // The names 003's photo service (the readable ImageDataSource) sets: while its list or its
        // changes are sent, once it failed.
        Listing = Running,
        Synchronizing = Running,
        Fail = Failed
    }
}
