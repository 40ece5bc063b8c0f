using System;

namespace AndroidDevice
{
	/// <summary>
	/// The update rule of a config file kept from the web, written from its one caller
	/// (ApkDataLoadConfigFile: "if the server's version is not the lowest version", the local file is
	/// downloaded again).
	/// </summary>
	public static class ConfigFileSynchronize
	{
		/// <summary>
		/// True when the online version is above zero (0, 0.0...: the server holds no config) and
		/// above the local one. The comparison with the local version is a guess from the caller,
		/// which passes both and downloads again only when this is true.
		/// </summary>
		public static bool IsOnlineConfigFileNotZero(Version onlineVersion, Version localVersion)
		{
			bool notZero = onlineVersion.Major > 0 || onlineVersion.Minor > 0 || onlineVersion.Build > 0 || onlineVersion.Revision > 0;
			return notZero && onlineVersion > localVersion;
		}
	}
}
