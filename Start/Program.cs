using System;
using System.Collections.Generic;
using System.IO;
using A;

namespace Start
{
	/// <summary>
	/// The program's start (its front end is missing): loads the settings, creates the device
	/// detection classes that the parts hold, prints what they report, and runs until standard
	/// input closes.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			LoadSettings();
			ListDeviceNodes();
			ListItunesBackups();
			SymbianDeviceManager symbian = StartSymbianDevices();
			Action stopMacUsbDevices = StartMacUsbDevices();
			Action stopAndroidDevices = StartAndroidDevices();
			Action stopIosDevices = StartIosDevices();
			ListBackups();
			Console.WriteLine("running; close standard input to stop");
			while (Console.In.ReadLine() != null)
			{
			}
			StopSymbianDevices(symbian);
			stopMacUsbDevices();
			stopAndroidDevices();
			stopIosDevices();
			Console.WriteLine("stopped");
			return 0;
		}

		private static void LoadSettings()
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZALRELIN.ini");
			try
			{
				ConfigurationFile settings = new ConfigurationFile(file);
				Console.WriteLine("settings: {0} (data folder {1})", file, ConfigurationFile.DataDirectory);
			}
			catch (Exception ex)
			{
				Report("settings", ex);
			}
		}

		// The Windows device tree (012): read once; it raises no attach or detach events.
		private static void ListDeviceNodes()
		{
			try
			{
				QueryDeviceMgr root = new QueryDeviceMgr();
				foreach (IDeviceInterfaceNode node in root.Children)
				{
					Console.WriteLine("device node attached: {0} {1} serial {2}", node.DeviceId, node.Description, node.SerialNumber);
				}
			}
			catch (Exception ex)
			{
				Report("Windows device nodes", ex);
			}
		}

		// iTunes backups on disk (017): the backup folders XXO finds in the iTunes backup folder of
		// this system, each with its device name, folder, date and whether it is encrypted.
		private static void ListItunesBackups()
		{
			try
			{
				foreach (WXP backup in XXO.I())
				{
					Console.WriteLine("iTunes backup: {0} ({1}), made {2}, {3}", backup.I, backup.Z, backup.DL, backup.QL ? "encrypted" : "not encrypted");
				}
			}
			catch (Exception ex)
			{
				Report("iTunes backups (017)", ex);
			}
		}

		// Symbian phones (025): the maker's PC connectivity API reports each phone that attaches or
		// detaches, by serial number.
		private static SymbianDeviceManager StartSymbianDevices()
		{
			try
			{
				SymbianDeviceManager.DeviceNotification += OnSymbianDevice;
				symbianDevices = new SymbianDeviceManager();
				return symbianDevices;
			}
			catch (Exception ex)
			{
				Report("Symbian devices", ex);
				return null;
			}
		}

		private static SymbianDeviceManager symbianDevices;

		private static void OnSymbianDevice(object sender, DeviceNotificationEventArgs e)
		{
			if (e.IsConnected)
			{
				Console.WriteLine("Symbian device attached: serial {0}, version {1}", e.SerialNumber, symbianDevices.GetVersion(e.SerialNumber));
			}
			else
			{
				Console.WriteLine("Symbian device detached: serial {0}", e.SerialNumber);
			}
		}

		private static void StopSymbianDevices(SymbianDeviceManager symbian)
		{
			if (symbian == null)
			{
				return;
			}
			try
			{
				SymbianDeviceManager.DeviceNotification -= OnSymbianDevice;
				symbian.Dispose();
			}
			catch (Exception ex)
			{
				Report("Symbian devices", ex);
			}
		}

		// USB devices on macOS (011): IOKit reports each USB device that attaches or detaches. The
		// watcher is the Mac's, which the program tells from the system facts (JEN.OL); stopped
		// when the input closes.
		private static Action StartMacUsbDevices()
		{
			try
			{
				if (!JEN.OL)
				{
					Console.WriteLine("macOS USB devices: not available: not a Mac");
					return () => { };
				}
				DeviceWatcher.DeviceChanged += OnMacUsbDevice;
				DeviceWatcher.Start(null);
				return () => DeviceWatcher.Stop();
			}
			catch (Exception ex)
			{
				Report("macOS USB devices", ex);
				return () => { };
			}
		}

		private static void OnMacUsbDevice(NQB.LQB device, bool added)
		{
			Console.WriteLine("USB device {0}: {1} ({2}, vendor {3} product {4})", added ? "attached" : "detached", device.l, device.DL, device.r, device.s);
		}

		// Android (002, 003): the adb connection factory lists the devices adb knows (each found device is
		// one a connection can be made for). adb is found through the settings (its tools folder and
		// name), so where the settings cannot be loaded the list stops there. Each found device gets
		// 003's data hub FV over its adb connection, started, and the connection is opened on a
		// worker with the action the hub joins on (FUQ.Removed): once open, the hub joins the device
		// (the helper app) as a step of it.
		// The hubs are stopped and released when the input closes.
		private static Action StartAndroidDevices()
		{
			List<FV> hubs = new List<FV>();
			try
			{
				List<ZALRELIN.Device.Connection.Device> devices = new List<ZALRELIN.Device.Connection.Device>();
				AndroidConnection.AndroidConnectionFactory.AddAdb(new YMN(), devices);
				foreach (AndroidConnection.AdbWirelessDevice device in devices)
				{
					Console.WriteLine("Android device found: {0} ({1}, {2})", device.SerialNumber, device.TransportType, device.Kind);
					try
					{
						AndroidConnection.IAdbConnection connection = (AndroidConnection.IAdbConnection)device.CreateConnection();
						FV hub = new FV(connection);
						hubs.Add(hub);
						hub.I();
						((YMN)((RUQ)connection).FL(FUQ.Removed, IntPtr.Zero, SDB.Normal, null, null)).PL();
						Console.WriteLine("Android device {0}: data hub started", device.SerialNumber);
					}
					catch (Exception ex)
					{
						Report("Android data hub " + device.SerialNumber, ex);
					}
				}
			}
			catch (Exception ex)
			{
				Report("Android devices (adb)", ex);
			}
			return () =>
			{
				foreach (FV hub in hubs)
				{
					hub.DL();
					hub.Dispose();
				}
			};
		}

		// 001/014: the iOS device watcher (usbmuxd), started, its attach and detach events printed
		// with the device record's values, stopped when the input closes.
		private static Action StartIosDevices()
		{
			try
			{
				DeviceManager.DeviceAttached += e => { PrintIosDevice("attached", e.Device); PrintIosDeviceValues(e.Device); };
				DeviceManager.DeviceDetached += e => PrintIosDevice("detached", e.Device);
				Console.WriteLine("iOS devices: watcher {0}", DeviceManager.Start() ? "started" : "did not start");
				return () => DeviceManager.Stop();
			}
			catch (Exception ex)
			{
				Report("iOS devices", ex);
				return () => { };
			}
		}

		private static void PrintIosDevice(string what, ZALRELIN.Device.IOS.Protocols.AMDeviceId device)
		{
			Console.WriteLine("iOS device {0}: id {1}, product id {2}, UDID {3}, location {4}", what, device.Id, device.ProductId, device.UDID, device.Location);
		}

		// 001 (job 2): an attached device's lockdown values, read through the readable AMDevice.
		private static void PrintIosDeviceValues(ZALRELIN.Device.IOS.Protocols.AMDeviceId id)
		{
			try
			{
				using (ZALRELIN.Device.IOS.Protocols.AMDevice device = new ZALRELIN.Device.IOS.Protocols.AMDevice(id.UDID))
				{
					ZALRELIN.Device.IOS.Protocols.AMDeviceInfo info = device.Info;
					Console.WriteLine("iOS device {0}: name {1}, product {2}, version {3}", id.UDID, info.DeviceName, info.ProductType, info.ProductVersion);
				}
			}
			catch (Exception ex)
			{
				Report("iOS device values", ex);
			}
		}

		// Backup files on disk (005, 006): the backup-file devices YRL finds in the configured
		// backup folders, and the BlackBerry Desktop backups BFL finds; each with the facts the
		// code reads (file, date, the device it holds).
		private static void ListBackups()
		{
			try
			{
				foreach (WXP backup in YRL.hj())
				{
					Console.WriteLine("backup file: {0} ({1}), made {2}", backup.I, backup.Z, backup.DL);
					try
					{
						YMP device = backup.WL;
						OXP info = device.AW;
						info.I(null, null).VB();
						Console.WriteLine("  device: {0} {1} {2}, serial {3}, {4}", info.DisplayName, info.Manufacturer, info.Model, info.SerialNumber, info.OSVersion);
					}
					catch (Exception ex)
					{
						Report("  its device", ex);
					}
				}
			}
			catch (Exception ex)
			{
				Report("backup files (005)", ex);
			}
			try
			{
				// BFL's scan task (what BFL.Instance.I starts on a worker thread), run here on this
				// thread, so that a failure reaches the report below instead of the worker. The
				// task's own error is reported, not the failure of the error log that follows it
				// (026's task log reads its hidden table TAN); the backups are listed only when the
				// scan made their list (Backups throws before).
				YMN scan = new PFL(BFL.Instance, null, null);
				try
				{
					scan.OB();
				}
				catch (Exception) when (scan.Error != null)
				{
				}
				if (scan.Error != null)
				{
					Report("BlackBerry backups (006): the scan", scan.Error);
				}
				else
				{
					foreach (YPW backup in BFL.Instance.Backups)
					{
						Console.WriteLine("BlackBerry backup: {0} ({1}), made {2}", backup.I, backup.Z, backup.DL);
					}
				}
			}
			catch (Exception ex)
			{
				Report("BlackBerry backups (006)", ex);
			}
		}

		private static void Report(string what, Exception ex)
		{
			while (ex is TypeInitializationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
			}
			Console.WriteLine("{0}: not available: {1}: {2}", what, ex.GetType().Name, ex.Message);
		}
	}
}
