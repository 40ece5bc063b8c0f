namespace A
{
    /// <summary>
    /// What was done to a synced item (SyncItemCompletedEventArgs.Action); the readable
    /// SyncCompletedEventArgs named it SyncItemAction.
    /// </summary>
    public enum SRN : int
    {
        None = 0
    }
}
