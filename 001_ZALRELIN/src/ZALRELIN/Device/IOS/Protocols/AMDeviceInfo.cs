using System;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// The device values the readable copy's tasks read through AMDevice.Info (its obfuscated
	/// copy A.AMDeviceInfo reads them through another device class). Written from its callers
	/// (BackupService, the backup and file relay tasks): each value is the lockdown value of the
	/// same name in the default domain, read when first asked for while the device is there.
	/// </summary>
	public class AMDeviceInfo
	{
		private readonly AMDevice device;
		private Version productVersion;

		public AMDeviceInfo(AMDevice device)
		{
			this.device = device;
		}

		private T Read<T>(string key, T defaultValue)
		{
			object value;
			if (device.IsArrived && device.GetValue(null, key, out value) == LockdownErrorCode.Success && value != null)
			{
				try
				{
					return (T)Convert.ChangeType(value, typeof(T));
				}
				catch (Exception)
				{
				}
			}
			return defaultValue;
		}

		public Version ProductVersion
		{
			get
			{
				// Read until the device gives one, then kept; 0.0 while unknown.
				if (productVersion == null)
				{
					Version version;
					if (Version.TryParse(Read("ProductVersion", string.Empty), out version))
					{
						productVersion = version;
					}
				}
				return productVersion ?? new Version();
			}
		}

		public string BuildVersion
		{
			get { return Read("BuildVersion", string.Empty); }
		}

		public string DeviceName
		{
			get { return Read("DeviceName", string.Empty); }
		}

		public string ProductType
		{
			get { return Read("ProductType", string.Empty); }
		}

		public string SerialNumber
		{
			get { return Read("SerialNumber", string.Empty); }
		}

		public string UDID
		{
			get { return device.UDID; }
		}

		public bool PasswordProtected
		{
			get { return Read("PasswordProtected", false); }
		}
	}
}
