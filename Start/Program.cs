using System;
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
			Action stopIosDevices = StartIosDevices();
			Console.WriteLine("running; close standard input to stop");
			while (Console.In.ReadLine() != null)
			{
			}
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

		// 001/014: the iOS device watcher (usbmuxd), started, its attach and detach events printed
		// with the device record's values, stopped when the input closes.
		private static Action StartIosDevices()
		{
			try
			{
				DeviceManager.DeviceAttached += e => PrintIosDevice("attached", e.Device);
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
