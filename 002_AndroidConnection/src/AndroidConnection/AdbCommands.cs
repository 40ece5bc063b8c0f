using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// Runs Android's adb tool for the connections and the data hub, each command as a process
	/// task (OJN) run by the caller's task, or by itself when the caller gives none. adb is taken
	/// from the program's tools folder under the name the settings give
	/// (ConfigurationFile.Paths.ToolsDirectory and AdbName).
	/// </summary>
	public static class AdbCommands
	{
		internal static string ToolPath(string name)
		{
			ConfigurationFile settings = ConfigurationFile.Default;
			if (settings == null)
				throw new InvalidOperationException("the settings (ConfigurationFile) are not loaded");
			return Path.Combine(settings.Paths.ToolsDirectory, name ?? settings.Paths.AdbName);
		}

		private static string Arguments(string command, string serial)
		{
			return string.IsNullOrEmpty(serial) ? command : string.Format("-s {0} {1}", serial, command);
		}

		internal static OJN CreateProcessTask(string program, string arguments, SyncCompletedHandler completed, object state)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(program, arguments);
			startInfo.CreateNoWindow = true;
			return new OJN(startInfo, completed, state);
		}

		/// <summary>
		/// Runs the process task within the caller's task (waiting at most timeout ms, -1 for no
		/// limit), or by itself; gives its standard output and error.
		/// </summary>
		internal static bool Run(YMN task, OJN process, int timeout, out string output, out string error)
		{
			bool ok = task != null ? task.BB(process, timeout) : process.OB();
			output = process.QL as string ?? string.Empty;
			error = process.WL;
			if (!process.IsCompleted)
				process.DL();
			return ok;
		}

		private static bool Run(YMN task, string command, string serial, int timeout, out string output, out string error)
		{
			return Run(task, CreateProcessTask(ToolPath(null), Arguments(command, serial), null, null), timeout, out output, out error);
		}

		/// <summary>
		/// A task running one adb command (for the device with this serial, when given).
		/// </summary>
		public static YMN CreateCommandTask(string command, string serial, SyncCompletedHandler completed, object state)
		{
			return CreateProcessTask(ToolPath(null), Arguments(command, serial), completed, state);
		}

		public static bool RunCommand(YMN task, string command, string serial, ref string error)
		{
			string output;
			bool ok = Run(task, command, serial, -1, out output, out error);
			if (string.IsNullOrEmpty(error))
				error = output;
			return ok;
		}

		/// <summary>
		/// Runs a shell command on the device; its output, trimmed, is the answer.
		/// </summary>
		public static bool RunShell(YMN task, string serial, string command, int timeout, ref string output)
		{
			string error;
			bool ok = Run(task, "shell " + command, serial, timeout, out output, out error);
			output = output.Trim();
			return ok;
		}

		/// <summary>
		/// The serials adb lists (adb devices: a heading line, then "serial state" a line).
		/// </summary>
		public static string[] GetDevices(YMN task)
		{
			string output, error;
			List<string> serials = new List<string>();
			if (Run(task, "devices", null, 20000, out output, out error))
			{
				foreach (string line in output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] fields = line.Split(new char[] { '\t', ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (fields.Length == 2 && !line.StartsWith("List of devices", StringComparison.OrdinalIgnoreCase) && !line.StartsWith("*"))
						serials.Add(fields[0]);
				}
			}
			return serials.ToArray();
		}

		/// <summary>
		/// The state a text of adb's names ("device", "offline", "no permissions (...)"...).
		/// </summary>
		public static AdbState GetState(string text)
		{
			text = (text ?? string.Empty).Trim().ToLowerInvariant();
			if (text.StartsWith("no permissions"))
				return AdbState.NoPermissions;
			switch (text)
			{
				case "device": return AdbState.Device;
				case "offline": return AdbState.Offline;
				case "bootloader": return AdbState.Bootloader;
				case "recovery": return AdbState.Recovery;
				case "sideload": return AdbState.Sideload;
				case "unauthorized": return AdbState.Unauthorized;
			}
			return AdbState.Unknown;
		}

		/// <summary>
		/// Asks adb for the device's state (adb get-state); a refused device is named in the error
		/// ("error: device unauthorized.").
		/// </summary>
		public static AdbState GetState(YMN task, string serial)
		{
			string output, error;
			if (Run(task, "get-state", serial, 20000, out output, out error))
				return GetState(output);
			string text = (error ?? string.Empty).Trim().TrimEnd('.');
			int index = text.LastIndexOf("device ", StringComparison.OrdinalIgnoreCase);
			return index < 0 ? AdbState.Unknown : GetState(text.Substring(index + 7));
		}

		private static bool GetProperty(YMN task, string serial, string name, int timeout, ref string value)
		{
			string output = null;
			if (!RunShell(task, serial, "getprop " + name, timeout, ref output) || output.Length == 0)
				return false;
			value = output;
			return true;
		}

		/// <summary>
		/// The version of an installed package, from the package manager's dump of it
		/// (versionName=, versionCode=); false when the dump names no version (not installed).
		/// </summary>
		public static bool TryGetPackageVersion(YMN task, string serial, string packageName, out string versionName, out int versionCode)
		{
			versionName = null;
			versionCode = 0;
			string output = null;
			if (!RunShell(task, serial, "dumpsys package " + packageName, 20000, ref output))
				return false;
			foreach (string field in output.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (versionName == null && field.StartsWith("versionName=", StringComparison.Ordinal))
					versionName = field.Substring("versionName=".Length);
				else if (versionCode == 0 && field.StartsWith("versionCode=", StringComparison.Ordinal))
					int.TryParse(field.Substring("versionCode=".Length), out versionCode);
			}
			return versionName != null;
		}

		public static bool TryGetSerialNumber(YMN task, string serial, int timeout, ref string serialNumber)
		{
			return GetProperty(task, serial, "ro.serialno", timeout, ref serialNumber);
		}

		public static bool TryGetDeviceName(YMN task, string serial, ref string name)
		{
			return GetProperty(task, serial, "ro.product.name", 20000, ref name);
		}

		public static bool TryGetOSVersion(YMN task, string serial, int timeout, ref string version)
		{
			return GetProperty(task, serial, "ro.build.version.release", timeout, ref version);
		}

		public static bool TryGetCodename(YMN task, string serial, int timeout, ref string codename)
		{
			return GetProperty(task, serial, "ro.build.version.codename", timeout, ref codename);
		}

		/// <summary>
		/// Forwards a local TCP port to a port on the device; a local port of 0 takes a free one.
		/// </summary>
		public static bool CreateForward(YMN task, ref int localPort, int remotePort, string serial)
		{
			if (localPort == 0)
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				localPort = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
			}
			string error = null;
			return RunCommand(task, string.Format(CultureInfo.InvariantCulture, "forward tcp:{0} tcp:{1}", localPort, remotePort), serial, ref error);
		}

		public static bool RemoveForward(YMN task, int localPort, string serial)
		{
			string error = null;
			return RunCommand(task, string.Format(CultureInfo.InvariantCulture, "forward --remove tcp:{0}", localPort), serial, ref error);
		}

		/// <summary>
		/// Restarts the adb server (kill-server, start-server), as after a device was removed or
		/// adb lacked the permissions to reach it.
		/// </summary>
		public static bool Reset(YMN task)
		{
			string error = null;
			RunCommand(task, "kill-server", null, ref error);
			return RunCommand(task, "start-server", null, ref error);
		}

		/// <summary>
		/// A session with the device: adb waits until the device is there.
		/// </summary>
		public static YMN CreateSessionTask(string serial, SyncCompletedHandler completed, object state)
		{
			return CreateCommandTask("wait-for-device", serial, completed, state);
		}

		/// <summary>
		/// A process task that prints the device's state; its lines go to LineRead (FQ) handlers.
		/// </summary>
		public static OJN CreateStateWatcher(YMN task, string serial, SyncCompletedHandler completed, object state)
		{
			return new StateWatcher(ToolPath(null), "get-state", serial, completed, state);
		}

		/// <summary>
		/// A watching process for a device's serial; it follows a new serial, and Stop ends the
		/// process.
		/// </summary>
		internal class StateWatcher : OJN, ISerialTask, IStoppableTask
		{
			private readonly string command;
			private string serial;

			public StateWatcher(string program, string command, string serial, SyncCompletedHandler completed, object state)
				: base(new ProcessStartInfo(program, Arguments(command, serial)), completed, state)
			{
				this.command = command;
				this.serial = serial;
			}

			/// <summary>
			/// A new serial is used when the process next starts.
			/// </summary>
			public string Serial
			{
				get { return serial; }
				set { serial = value; cp.Arguments = Arguments(command, value); }
			}

			public void Stop(bool kill)
			{
				YV(kill);
			}
		}
	}
}
