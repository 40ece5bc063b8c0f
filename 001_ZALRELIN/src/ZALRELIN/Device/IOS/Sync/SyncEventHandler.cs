/*
 * Declares the sync completion result (Completed = 1, Cancelled = 2) and two event delegates.
 */
namespace ZALRELIN.Device.IOS.Sync
{
    public enum SyncCompletedEx
    {
        Completed = 1,
        Cancelled,
    }

    public delegate void ServiceEventHandler(ServiceEventInfo e);

    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
