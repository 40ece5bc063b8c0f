namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// The sync object that the helper app's results carry when their caller gives none.
    /// </summary>
    internal static class SharedSyncObject
    {
        public static readonly object Instance = new object();
    }
}
