namespace A
{
    /// <summary>
    /// What was done to a synced item (SyncItemCompletedEventArgs.Action); the readable
    /// SyncCompletedEventArgs named it SyncItemAction.
    /// </summary>
    public enum SRN : int
    {
        None = 0,
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
