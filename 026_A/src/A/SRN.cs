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
        Delete = 3,
        // What 005's and 006's lists report for an item still to be transferred or waiting for
        // its thumbnail, and 006's names for those and for an update.
        Transfer = 4,
        WaitForThumbnail = 5,
        I = Update,
        PL = Transfer,
        BL = WaitForThumbnail,
        // The names 017's list base reports an added, modified and deleted item by.
        TypeI = Add,
        TypeII = Update,
        TypeIII = Delete
    }
}
