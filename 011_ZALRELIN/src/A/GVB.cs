namespace A
{
    /// <summary>The empty state the device watcher's run is queued with.</summary>
    internal static class GVB
    {
        internal static readonly object I = null;
    }
}
