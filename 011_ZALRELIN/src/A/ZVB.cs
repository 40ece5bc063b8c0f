namespace A
{
    /// <summary>The empty IOKit object the device watcher clears its port with.</summary>
    internal static class ZVB
    {
        internal static readonly IOObject I = null;
    }
}
