using System.Diagnostics;
using BW = ZALRELIN.Device.Connection.AdbCommands;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// Uninstalls an app through adb (adb -s SERIAL uninstall PACKAGE), the path AppUninstallTask
	/// takes instead of the helper app's request; the options (WIP, as BX hands them on) are not
	/// read: adb gets the plain uninstall.
	/// </summary>
	internal class KW : OJN
	{
		internal KW(string serial, string packageName, WIP options, SyncCompletedHandler completed, object state)
			: base(new ProcessStartInfo(BW.ToolPath(null), string.Format("-s {0} uninstall {1}", serial, packageName)) { CreateNoWindow = true }, completed, state)
		{
		}
	}
}
