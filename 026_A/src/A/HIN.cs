namespace A
{
    /// <summary>
    /// Something that can be synced (the device data lists of 005 and 028; ZIN adds a load):
    /// I starts a sync and returns its task, SyncVersion counts the syncs run.
    /// </summary>
    public interface HIN
    {
        XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state);
        int SyncVersion { get; }
    }
}
