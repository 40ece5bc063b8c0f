namespace A
{
	using System;

	/// <summary>What the running system offers the device-node code.</summary>
	internal static class Platform
	{
		/// <summary>
		/// Windows 7 or later: devices carry container ids (one physical device across its
		/// interfaces) and their nodes can be refreshed and searched by interface class.
		/// </summary>
		public static bool PhysicalIdSupportAvailable
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;
				return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 1);
			}
		}
	}
}
