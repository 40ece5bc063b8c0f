using BW = ZALRELIN.Device.Connection.AdbCommands;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// File commands run through adb's shell, the fallback that the file services (AX) and the item
	/// task (TN) use when the helper app's own request fails: each is an adb process task for the
	/// device with this serial.
	/// </summary>
	internal static class I
	{
		/// <summary>Removes one file (TN's remove of a file item).</summary>
		internal static YMN DeleteFile(string serial, string path, SyncCompletedHandler completed, object state)
		{
			return Shell(serial, "rm " + Quote(path), completed, state);
		}

		/// <summary>Removes a folder with all it holds (AX.HL).</summary>
		internal static YMN Z(string serial, string path, SyncCompletedHandler completed, object state)
		{
			return Shell(serial, "rm -r " + Quote(path), completed, state);
		}

		/// <summary>Creates a folder with its parents (AX.AL).</summary>
		internal static YMN DL(string serial, string path, SyncCompletedHandler completed, object state)
		{
			return Shell(serial, "mkdir -p " + Quote(path), completed, state);
		}

		private static YMN Shell(string serial, string command, SyncCompletedHandler completed, object state)
		{
			return BW.CreateCommandTask("shell " + command, serial, completed, state);
		}

		private static string Quote(string path)
		{
			return "\"" + path.Replace("\"", "\\\"") + "\"";
		}
	}
}
