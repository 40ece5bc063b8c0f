using System.Diagnostics;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// Whether the program runs under a debugger; the USB adb connection then checks the device's
	/// driver nodes instead of taking the device as authorized.
	/// </summary>
	public static class DebugMode
	{
		public static bool IsInDebugMode
		{
			get { return Debugger.IsAttached; }
		}
	}
}
