namespace A
{
    /// <summary>
    /// The notice last shown for a connection (002's readable name: ConnectionNotification). A task
    /// that sets a status shows its message only when this is not already that notice.
    /// </summary>
    public enum EUQ
    {
        None = 0,
        WaitingForDevice = 1,
        Unauthorized = 2,
        mre = Unauthorized,
        NoPermissions = 3,
        FEN = 4,
        ehn = 5,
    }
}
