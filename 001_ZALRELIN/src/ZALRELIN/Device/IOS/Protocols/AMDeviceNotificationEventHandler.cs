namespace ZALRELIN.Device.IOS.Protocols
{
	public delegate void AMDeviceNotificationEventHandler(object sender, string eventName);
}
