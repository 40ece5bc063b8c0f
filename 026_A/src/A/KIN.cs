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
        ReadWrite = 64,
        // The scopes 003's Android hub and its lists give (new values): the hub (upgrade only),
        // its supported lists, the device information and helper app, apps, message summaries,
        // music, contact attachments, third-party read-only files; GL as the obfuscated flags
        // count (I = 0, Z = 1, DL = 2 ... GL = 1 << 18).
        Supported = 128, UpgradeOnly = 256, Android = 512, Application = 1024,
        PropertySummary = 2048, Audio = 4096, Attachments = 8192, ReadOnlyThirdParty = 16384,
        GL = 262144,
        // 016's names: the scope of its iPod libraries (SLO gives IPOD; WWO starts from (KIN)3,
        // the same value), and the flag WWO clears when a refresh fails and sets when it succeeds.
        // The obfuscated I is a bit WWO clears with ~, so not None; the first name goes to the
        // first flag declared, Task (a guess: no file reads it).
        IPOD = All,
        I = Task,
        // The scope 003's photo service gives (the readable RemoteProtocol.multimedia; new value,
        // after GL).
        multimedia = 524288
    }
}
