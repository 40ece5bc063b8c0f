namespace A
{
    /// <summary>
    /// Something that can be synced (the device data lists and devices of 005, 006, 016, 019,
    /// 028...; the readable twin is Tasks.ISyncable): I starts a sync and returns its task,
    /// SyncState tells how the last one went, SyncVersion counts the syncs run, DL is the scope.
    /// </summary>
    public interface HIN
    {
        XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state);
        EIN SyncState { get; }
        int SyncVersion { get; }
        KIN DL { get; }
    }
}
