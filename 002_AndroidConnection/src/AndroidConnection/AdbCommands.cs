using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
			return ParsePackageVersion(output, out versionName, out versionCode);
		}

		private static bool ParsePackageVersion(string output, out string versionName, out int versionCode)
		{
			versionName = null;
			versionCode = 0;
			foreach (string field in output.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (versionName == null && field.StartsWith("versionName=", StringComparison.Ordinal))
					versionName = field.Substring("versionName=".Length);
				else if (versionCode == 0 && field.StartsWith("versionCode=", StringComparison.Ordinal))
					int.TryParse(field.Substring("versionCode=".Length), out versionCode);
			}
			return versionName != null;
		}

		/// <summary>
		/// Asks the device for the installed version of a package (the package manager's dump, as
		/// TryGetPackageVersion); throws PackageCheckException when adb cannot ask it.
		/// </summary>
		private static bool QueryPackageVersion(GJN task, string serial, string packageName, out string versionName, out int versionCode)
		{
			string output = null;
			if (!RunShell(task as YMN, serial, "dumpsys package " + packageName, 20000, ref output))
				throw new PackageCheckException(string.Format("adb could not read the package {0} on the device {1}", packageName, serial));
			return ParsePackageVersion(output, out versionName, out versionCode);
		}

		/// <summary>
		/// Whether the package is on the device (BX's helper-app check, BW.I): Same when it is
		/// installed (no APK is given to compare it with), NotInstalled when the package manager
		/// names no version of it. PackageCheckException when adb cannot ask the device.
		/// </summary>
		public static PackageComparison CheckPackage(string packageName, string serial, GJN task)
		{
			string versionName;
			int versionCode;
			return QueryPackageVersion(task, serial, packageName, out versionName, out versionCode) ? PackageComparison.Same : PackageComparison.NotInstalled;
		}

		/// <summary>
		/// Compares an APK on this computer with the installed package of its name (BX's check
		/// of the helper app's APK, BW.Z): NotInstalled when the device has no such package, Same
		/// when the versions are equal (the version codes when both have one, else the version
		/// names), Different otherwise. PackageCheckException when the APK cannot be read or adb
		/// cannot ask the device.
		/// </summary>
		public static PackageComparison CheckApk(string apkPath, string serial, GJN task)
		{
			string packageName, apkVersionName;
			int apkVersionCode;
			try
			{
				using (ApkInfo apk = new ApkInfo(apkPath))
				{
					if (!apk.GetManifestInfo())
						throw new PackageCheckException(string.Format("{0} holds no Android manifest", apkPath));
					packageName = apk.PackageName;
					apkVersionName = apk.VersionName;
					apkVersionCode = apk.VersionCode;
				}
			}
			catch (PackageCheckException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new PackageCheckException(string.Format("the APK {0} could not be read", apkPath), ex);
			}
			string versionName;
			int versionCode;
			if (!QueryPackageVersion(task, serial, packageName, out versionName, out versionCode))
				return PackageComparison.NotInstalled;
			bool same = apkVersionCode > 0 && versionCode > 0 ? apkVersionCode == versionCode : string.Equals(apkVersionName, versionName, StringComparison.Ordinal);
			return same ? PackageComparison.Same : PackageComparison.Different;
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
		/// adb's install of an APK on this computer (adb install), for BX's helper app and
		/// AppInfo's install: the source's own file, or a copy of its content when it is no local
		/// file.
		/// </summary>
		public static YMN CreateInstallTask(string serial, KDN apk, DIP location, LIP options, SyncCompletedHandler completed, object state)
		{
			return new InstallTask(ToolPath(null), serial, "install", apk, null, location, options, completed, state);
		}

		/// <summary>
		/// The install of an APK already on the device, by its path there, through the device's
		/// package manager (adb shell pm install): AppInfo moves an app so, reinstalling its own
		/// APK (its source dir) at the new location.
		/// </summary>
		public static YMN CreateInstallTask(string serial, string devicePath, DIP location, LIP options, SyncCompletedHandler completed, object state)
		{
			return new InstallTask(ToolPath(null), serial, "shell pm install", null, devicePath, location, options, completed, state);
		}

		/// <summary>
		/// The install as a process task: it reports the step IAN.Installing before adb runs (BX
		/// adds its launch step then), and fails unless adb answers "Success" (adb and pm print
		/// "Failure [REASON]", and older ones end with 0 all the same), with that answer as its
		/// error text. The options: the location (DIP) Z the phone's memory (-f), DL the external
		/// storage (-s); the flags (LIP) DL replace the installed app (-r), LL allow a lower
		/// version (-d). No file says what the LIP flags mean: a guess from their use (an
		/// update and a move both pass 3; 019's install adds DL for its "extra" flag).
		/// </summary>
		internal class InstallTask : OJN
		{
			private readonly string serial;
			private readonly string command;
			private readonly KDN apk;
			private readonly string devicePath;

			public InstallTask(string program, string serial, string command, KDN apk, string devicePath, DIP location, LIP options, SyncCompletedHandler completed, object state)
				: base(new ProcessStartInfo(program), completed, state)
			{
				this.serial = serial;
				this.apk = apk;
				this.devicePath = devicePath;
				StringBuilder text = new StringBuilder(command);
				if ((options & LIP.DL) == LIP.DL)
					text.Append(" -r");
				if ((options & LIP.LL) == LIP.LL)
					text.Append(" -d");
				if (location == DIP.Z)
					text.Append(" -f");
				else if (location == DIP.DL)
					text.Append(" -s");
				this.command = text.ToString();
			}

			protected override bool I(object state)
			{
				string copy = null;
				try
				{
					string path = devicePath;
					if (apk != null)
					{
						path = apk.Z;
						if (string.IsNullOrEmpty(path) || !File.Exists(path))
						{
							copy = path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".apk");
							using (Stream source = apk.HL(FileOptions.SequentialScan))
							using (Stream target = File.Create(copy))
								source.CopyTo(target);
						}
					}
					cp.Arguments = Arguments(string.Format("{0} \"{1}\"", command, path), serial);
					// No file gives the step's text: the step's value names it.
					WB(IAN.Installing.ToString(), IAN.Installing);
					bool ok = base.I(state);
					string answer = ((QL as string) ?? string.Empty) + (base.WL ?? string.Empty);
					foreach (string line in answer.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (line.Trim().StartsWith("Success", StringComparison.Ordinal))
							return ok;
					}
					answer = answer.Trim();
					int failure = answer.IndexOf("Failure", StringComparison.Ordinal);
					WL = failure >= 0 ? answer.Substring(failure) : answer;
					return false;
				}
				finally
				{
					if (copy != null && File.Exists(copy))
						File.Delete(copy);
				}
			}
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
