using ZALRELIN.Device;

namespace ZALRELIN.Device
{
    /// <summary>
    /// USB设备插入/拔出通知
    /// </summary>
    internal delegate void UsbChangedHandler(A.NQB.LQB usbInfo, bool isArrival);
}
