namespace ZALRELIN.Device.IOS.Protocols
{
    using ZALRELIN.Serialization;

    /// <summary>
    /// The notification proxy that AMDeviceNotificationTask runs through a lockdown client (its
    /// obfuscated twin ILL uses a proxy class that no file holds either): Start connects, opens a
    /// session and starts the device's notification proxy service; PostNotification asks that
    /// service to relay a notification, whose relays then arrive on Socket. The service, command
    /// and key names are those of the device's notification proxy protocol.
    /// </summary>
    public partial class LockdownClient
    {
        private AppleSocket notificationSocket;

        public bool Start()
        {
            AppleSocket service = null;
            bool started = this.AutoConnect() == LockdownErrorCode.Success
                && this.StartSession(this.device.HostID) == LockdownErrorCode.Success
                && this.StartService("com.apple.mobile.notification_proxy", out service) == LockdownErrorCode.Success;
            this.notificationSocket = started ? service : null;
            return started;
        }

        /// <summary>
        /// Observes the notification: the task waits for its relays, which the proxy sends only
        /// for observed names.
        /// </summary>
        public bool PostNotification(string name)
        {
            NSDictionary request = new NSDictionary();
            request[MobileDeviceProtocol.MESSAGE] = "ObserveNotification";
            request[MobileDeviceProtocol.NOTIFICATION_PostNotification] = name;
            return this.notificationSocket != null && this.notificationSocket.SendPacket(request, NSPropertyListFormat.Xml);
        }

        public AppleSocket Socket
        {
            get { return this.notificationSocket; }
        }
    }
}
