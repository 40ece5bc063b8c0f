using System;

namespace Braromex.Control.Utility {
/// <summary>
/// What Environment.PathPrepend asks of the running system: whether it is Windows (the
/// Win32 platform ids come before Unix).
/// </summary>
public static class Platform {
	public static bool on_windows {
		get { return System.Environment.OSVersion.Platform < PlatformID.Unix; }
	}
}
}
