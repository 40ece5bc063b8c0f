namespace A
{
    using System;

    /// <summary>
    /// The scope of a HIN (HIN.DL), flags combined with | (the readable twin is Tasks.SyncState).
    /// </summary>
    [Flags]
    public enum KIN : int
    {
        None = 0,
        Task = 1,
        Manager = 2,
        All = Task | Manager,
        // The scope a mobile device gives (019's GSP, 005's backup device): it manages the syncs
        // of its lists.
        MobileDevice = Manager
    }
}
