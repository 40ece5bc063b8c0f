using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// Runs Android's fastboot tool, which reaches a device in bootloader mode; it stands in the
	/// same tools folder as adb.
	/// </summary>
	public static class Fastboot
	{
		private static string Arguments(string command, string serial)
		{
			return string.IsNullOrEmpty(serial) ? command : string.Format("-s {0} {1}", serial, command);
		}

		/// <summary>
		/// Runs a fastboot command; gives the error text, empty when it succeeded.
		/// </summary>
		public static string Run(YMN task, string command, string serial)
		{
			string output, error;
			OJN process = AdbCommands.CreateProcessTask(AdbCommands.ToolPath("fastboot"), Arguments(command, serial), null, null);
			if (AdbCommands.Run(task, process, -1, out output, out error))
				return string.Empty;
			return string.IsNullOrEmpty(error) ? output : error;
		}

		/// <summary>
		/// A process task listing the fastboot devices; its lines go to LineRead (FQ) handlers.
		/// </summary>
		public static OJN CreateStateWatcher(YMN task, string serial, SyncCompletedHandler completed, object state)
		{
			return new AdbCommands.StateWatcher(AdbCommands.ToolPath("fastboot"), "devices", serial, completed, state);
		}
	}
}
