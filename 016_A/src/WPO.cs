using System.Collections.Generic;


namespace A {
	/// <summary>
	/// Shared static DeviceTrack list; it is null until something assigns it.
	/// </summary>
	internal sealed class WPO {
        internal static List<DeviceTrack> I;
	}
}
