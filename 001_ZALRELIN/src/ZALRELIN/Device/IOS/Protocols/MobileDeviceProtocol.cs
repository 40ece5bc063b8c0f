namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// Names of the device's notification proxy protocol that AMDeviceNotificationTask reads: the
    /// command key, the relay of an observed notification, its name key, and the proxy's closing
    /// message (which the task reports as an empty name); and the error code key of the backup
    /// service's closing status dictionary, which BackupPasswordTask reads (BackupTask and
    /// RestoreTask read the same key of the same dictionary as "ErrorCode").
    /// </summary>
    public static class MobileDeviceProtocol
    {
        public const string MESSAGE = "Command";
        public const string RESPONSE_RelayResponse = "RelayNotification";
        public const string NOTIFICATION_PostNotification = "Name";
        public const string RESPONSE_SetValue = "ProxyDeath";
        public const string KCFErrorCode = "ErrorCode";
    }
}
