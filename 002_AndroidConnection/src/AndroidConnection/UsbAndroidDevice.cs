using System;
using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// An Android device attached over USB: the Android device that its adb connection reads,
	/// over the USB device (012's LPB) that the device tree found, whose driver node it answers
	/// for (DPB). DeviceNode is the device's node, GetUsbNode gives it while it is there, and
	/// GetAdbInterfaceNode its adb interface (USB class FF, subclass 42, protocol 01).
	/// </summary>
	public class UsbAndroidDevice : AndroidDeviceInfo, DPB
	{
		private readonly LPB usbDevice;

		public UsbAndroidDevice(LPB usbDevice, string serialNumber)
			: base(usbDevice.NL, serialNumber, usbDevice.RY, string.Empty, usbDevice.MY, usbDevice.SY, ConnectionType.Adb,
				usbDevice.FY.DW.ToString("X4"), usbDevice.FY.UL.ToString("X4"), usbDevice.IsUnknown)
		{
			this.usbDevice = usbDevice;
		}

		public GOB DeviceNode { get { return usbDevice.FY; } }

		public GOB GetUsbNode()
		{
			GOB node = usbDevice.FY;
			return node != null && node.SW ? node : null;
		}

		public GOB GetAdbInterfaceNode()
		{
			GOB node = GetUsbNode();
			return node == null ? null : node.MW.I(0xFF, 0x42, 0x01, true);
		}

		/// <summary>
		/// adb lists the device as ready (state "device").
		/// </summary>
		public bool IsAdbOnline()
		{
			return !string.IsNullOrEmpty(AdbSerial) && AdbCommands.GetState(null, AdbSerial) == AdbState.Device;
		}

		/// <summary>
		/// The driver gave the device a name of its own.
		/// </summary>
		public bool HasDriverName { get { return !string.IsNullOrEmpty(usbDevice.SY); } }

		public bool KY { get { return usbDevice.KY; } }

		GOB DPB.FY { get { return usbDevice.FY; } }

		public DeviceDriverInstallState CY { get { return usbDevice.CY; } set { usbDevice.CY = value; } }

		public GOB UY() { return usbDevice.UY(); }

		public DeviceNodeStatus DE { get { return usbDevice.DE; } }

		public bool LE() { return usbDevice.LE(); }

		public bool WE(out Guid I, out int Z, out int DL, out int LL) { return usbDevice.WE(out I, out Z, out DL, out LL); }

		public void QE(string I) { usbDevice.QE(I); }

		public ulong BE { get { return usbDevice.BE; } set { usbDevice.BE = value; } }
	}
}
