namespace A
{
    /// <summary>
    /// Code: the state object that 005's backup device hands to the tasks it queues (its lists'
    /// loads and the device information read); nothing reads it back. Partial, so that 025's own
    /// members of this class can stand beside it.
    /// </summary>
    internal static partial class GSN
    {
        internal static readonly object Code = new object();
    }
}
