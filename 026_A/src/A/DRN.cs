namespace A
{
    /// <summary>
    /// A source whose load reports each item (the readable twin is Tasks.ISyncItemSource).
    /// </summary>
    public interface DRN : CIN
    {
        XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state);
    }
}
