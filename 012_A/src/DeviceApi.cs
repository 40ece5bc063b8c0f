namespace A
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>Acts on a device node through cfgmgr32.dll (Windows only).</summary>
	internal static class DeviceApi
	{
		[DllImport("cfgmgr32.dll", CharSet = CharSet.Unicode)]
		private static extern int CM_Locate_DevNode(out int devInst, string deviceId, int flags);

		[DllImport("cfgmgr32.dll")]
		private static extern int CM_Reenumerate_DevNode(int devInst, int flags);

		/// <summary>Asks the system to enumerate the device again, so its children and state are
		/// read anew.</summary>
		public static void RefreshDevice(string path)
		{
			int devInst;
			if (CM_Locate_DevNode(out devInst, SetupApi.ToInstanceId(path), 0) == 0)
			{
				CM_Reenumerate_DevNode(devInst, 0);
			}
		}

		/// <summary>
		/// Nothing in the code calls it (QueryDeviceMgr.CreateWMFInterface has no caller), and which
		/// interface it created cannot be told from the code.
		/// </summary>
		public static XJN CreateInterface(string path, EOB wmfInterface)
		{
			throw new NotSupportedException("DeviceApi.CreateInterface: the interface it created is not known from the code");
		}
	}
}
