namespace A
{
	using System;

	/// <summary>Device interface classes that QueryDeviceMgr searches a device's children for.</summary>
	internal static class KnownDeviceGuids
	{
		/// <summary>GUID_DEVINTERFACE_USB_DEVICE: the USB device itself.</summary>
		public static readonly Guid Device = new Guid("a5dcbf10-6530-11d2-901f-00c04fb951ed");

		/// <summary>GUID_DEVINTERFACE_VOLUME: a storage volume.</summary>
		public static readonly Guid Volume = new Guid("53f5630d-b6bf-11d0-94f2-00a0c91efb8b");
	}
}
