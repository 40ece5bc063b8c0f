using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// The Android devices known in this run (each AndroidDeviceInfo made), so that a manual
	/// connection to a device met before keeps its maker, model and ids.
	/// </summary>
	public static class DeviceRegistry
	{
		private static readonly List<WeakReference> devices = new List<WeakReference>();

		internal static void Add(AndroidDeviceInfo device)
		{
			lock (devices)
			{
				devices.RemoveAll(item => !item.IsAlive);
				devices.Add(new WeakReference(device));
			}
		}

		/// <summary>
		/// The first known device with this key and name, or null.
		/// </summary>
		public static AndroidDeviceInfo Find(string key, string name)
		{
			lock (devices)
			{
				foreach (WeakReference item in devices)
				{
					AndroidDeviceInfo device = item.Target as AndroidDeviceInfo;
					if (device != null && string.Equals(device.DeviceKey, key) && string.Equals(device.Name, name))
						return device;
				}
			}
			return null;
		}
	}
}
