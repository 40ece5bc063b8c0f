namespace A
{
    /// <summary>
    /// Something that can be loaded (the readable twin is Tasks.ILoadable): LL starts the load
    /// and returns its task.
    /// </summary>
    public interface FIN
    {
        XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state);
    }
}
