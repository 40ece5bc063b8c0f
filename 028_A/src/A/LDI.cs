/*
 * Helpers that convert call times between local and universal time, and classify a storage path by
 * which of the device's three root paths it begins with.
 */
using System;
namespace A
{
	
	internal static class LDI
	{
		public static System.DateTime I (System.DateTime value)
		{
			// The value is converted only when EQI.I, given the value and DateTime.MinValue,
			// returns true; otherwise it comes back unchanged.
			if (EQI.I (value, System.DateTime.MinValue)) {
				return value.ToUniversalTime ();
			}
			return value;
		}

		public static System.DateTime Z (System.DateTime value)
		{
			if (EQI.I (value, System.DateTime.MinValue)) {
				return value.ToLocalTime ();
			}
			return value;
		}

		public static QNP I (MTP device, string path)
		{
			// A null or empty path, or one matching no root, gives Unknown. Roots are checked in
			// order, so a path under two of them takes the first match.
			if (!string.IsNullOrEmpty (path)) {
				if (path.StartsWith (device.QA.WL)) {
					return QNP.Memory;
				}
				if (path.StartsWith (device.BA.WL)) {
					return QNP.SDCard;
				}
				if (path.StartsWith (device.NQ.WL)) {
					return QNP.BuiltinCard;
				}
				return QNP.Unknown;
			}
			return QNP.Unknown;
		}
	}
}
