using System;
using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// An Android device as its adb connections see it, on the device base WOB (id NL, serial PY,
	/// name SY, maker RY, model MY, platform Android, mode GY). Beside those it keeps what adb
	/// adds: the serial adb lists it under (AdbSerial, first the device's serial), its address on
	/// the network, the Android version, and the key, ids and transport it was found with. Each
	/// device made is known to DeviceRegistry.
	/// </summary>
	public class AndroidDeviceInfo : WOB
	{
		private readonly string deviceKey;
		private readonly string productId;
		private readonly string vendorId;
		private readonly ConnectionType transport;
		private string adbSerial;
		private string ipAddress;
		private Version osVersion;

		public AndroidDeviceInfo(string id, string serialNumber, string manufacturer, string deviceKey, string model, string name, ConnectionType transport, string productId, string vendorId, bool isUnknown)
			: base(id, serialNumber, name, string.Empty, manufacturer, model, HOB.Android, string.Empty, string.Empty, isUnknown)
		{
			this.deviceKey = deviceKey;
			this.transport = transport;
			this.productId = productId;
			this.vendorId = vendorId;
			adbSerial = serialNumber;
			DeviceRegistry.Add(this);
		}

		public string Id { get { return NL; } }

		public string SerialNumber { get { return PY; } }

		public string Name { get { return SY; } set { SY = value; } }

		public string Manufacturer { get { return RY; } }

		public string Model { get { return MY; } set { MY = value; } }

		public ZOB Mode { get { return GY; } set { GY = value; } }

		public string DeviceKey { get { return deviceKey; } }

		public string ProductId { get { return productId; } }

		public string VendorId { get { return vendorId; } }

		public ConnectionType Transport { get { return transport; } }

		/// <summary>
		/// A name the user gave the device (XY) is kept: adb's name does not replace it.
		/// </summary>
		public bool IsNameFixed { get { return !string.IsNullOrEmpty(XY); } }

		public string IPAddress { get { return ipAddress; } set { ipAddress = value; } }

		public Version OSVersion { get { return osVersion; } set { osVersion = value; } }

		/// <summary>
		/// Setting another serial raises AdbSerialChanged, so that a running state watcher follows it.
		/// </summary>
		public string AdbSerial
		{
			get { return adbSerial; }
			set
			{
				if (string.Equals(adbSerial, value))
					return;
				adbSerial = value;
				EventHandler handler = AdbSerialChanged;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler AdbSerialChanged;
	}
}
