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

		/// <summary>
		/// Reads the device's values now (014's connection refreshes its device record after it);
		/// true when the device gave its product type and a version.
		/// </summary>
		public bool Load()
		{
			productVersion = null;
			return !string.IsNullOrEmpty(ProductType) && ProductVersion.Major > 0;
		}

		/// <summary>
		/// The pictures to try for the device, for a picture path ("dir/name.ext"): the variant in
		/// the device's colour (lockdown DeviceColor, "dir/name_color.ext"); none when the colour is
		/// unknown. The path itself is not given back. Written from 014's connection, which stores
		/// them on its device record.
		/// </summary>
		public string[] GetImagePaths(string path)
		{
			string color = Read("DeviceColor", string.Empty).TrimStart('#');
			if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(color))
			{
				return new string[0];
			}
			string fileName = System.IO.Path.GetFileName(path);
			string directory = path.Substring(0, path.Length - fileName.Length);
			return new string[] { directory + System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + color + System.IO.Path.GetExtension(fileName) };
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
