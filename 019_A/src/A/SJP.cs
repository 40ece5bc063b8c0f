namespace A {
    /// <summary>
    /// Values start at 1, so default(SJP), which is 0, matches no member.
    /// </summary>
    public enum SJP {
        I = 1,
        Z = 2,
        DL = 3,
        LL = 4,
        // The names 005's backup providers use for the three directions they take: nothing to
        // load, load when not loaded yet, clear and reload.
        Server = I,
        Enabled = I,
        Import = I,
        Client = Z,
        Auto = Z,
        Export = Z,
        Both = DL,
        Forced = DL,
        ImportAndExport = DL,
        // 017's names: nothing to load, load when not loaded yet; both together clear and reload.
        Local = I,
        Mobile = Z,
        // 003's message service: switch the default SMS application back to the one recorded
        // before (its other modes make this tool the default).
        Restore = 5,
        // 003's photo service (the readable ImageDataSource): keep what is loaded, load when not
        // loaded yet, clear (the hub's other services take I, Z, DL so).
        Keep = I,
        Refresh = Z,
        Clear = DL
    }
}
