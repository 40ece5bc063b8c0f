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
        MobileDevice = Manager,
        // The names 005's backup device gives: a list (its own tasks), a provider that manages
        // lists, and the flags its lists add: they count used space, they were synced, and a
        // grouped provider that loads at once.
        Component = Task,
        DL = Manager,
        UsedSpace = 4,
        Synced = 8,
        Fast = 16,
        // The names 017's lists give: a list (its own tasks), and the flag of the lists that
        // write back to the phone.
        Local = Task,
        Mobile = 32,
        // 006's names for a list and the used-space flag its lists add.
        JU = Component,
        Z = UsedSpace,
        // 016's flag of its playlist collection: read from and written to the device.
        ReadWrite = 64
    }
}
