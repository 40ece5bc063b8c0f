using FRX = ZALRELIN.Serialization.NSDictionary;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using ERX = ZALRELIN.Serialization.NSArray;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using URX = ZALRELIN.Serialization.NSDataType;
using ZALRELIN.Device.IOS.Protocols;
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

#pragma warning disable 1591

namespace A
{
	/// <summary>
	/// Keeps a session with the device service and tracks attached devices.
	/// </summary>
	public static class DeviceManager
	{
		/// <summary>
		/// Gets the currently attached devices.
		/// </summary>
		public static DeviceCollection Devices =>
			devices;

		/// <summary>
		/// Gets the last-detected service status.
		/// </summary>
		public static YBL ServiceStatus =>
			serviceStatus;

		/// <summary>
		/// Launches the device service and waits until it reports that it is ready. When another caller is already
		/// starting the service, the status is checked first and the launch is skipped if the service answers.
		/// </summary>
		/// <returns><c>true</c> if the service is running; otherwise <c>false</c>.</returns>
		/// <param name="queue">Task queue to run the launch on, or <c>null</c> to run it directly.</param>
		/// <param name="launched"><c>true</c> if the service process was launched by this call.</param>
		public static bool StartService(GJN queue, out bool launched)
		{
			bool result = false;
			launched = false;
			// TryEnter is only a probe: if the lock is free it is released at once and the caller
			// queues on it below like any other, so busy records only whether another start was in
			// progress when this call arrived.
			bool busy = !Monitor.TryEnter(startLock);

			if (!busy)
			{
				Monitor.Exit(startLock);
			}

			object gate = startLock;
			Monitor.Enter(gate);

			try
			{
				// A caller that waited behind another start first asks whether the service now
				// answers; only when it does not is a second launch attempted.
				if (busy)
				{
					result = QueryStatus(queue, ref serviceStatus);

					if (result)
					{
						return result;
					}
				}

				ProcessStartInfo startInfo = new ProcessStartInfo(ServiceProgram);
				startInfo.UseShellExecute = false;
				startInfo.CreateNoWindow = true;
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;

				// The service process is wrapped in a task whose completion is signalled from its
				// output; see OnServiceOutput.
				OJN task = new OJN(startInfo, PJN.Z, (ZALRELIN.Device.SyncCompletedHandler)null, MSL.I);
				task.FQ += OnServiceOutput;

				if (queue != null)
				{
					// With a queue the launch runs through it and the result comes back from that
					// call; without one the task is started here and then waited on directly.
					result = ((YMN)queue).NB((XJN)task, 0d);
				}
				else
				{
					((YMN)task).PL();
					result = ((KMN)task).VB();
				}

				if (result)
				{
					// launched is set only when the launch task reports success, so false is also
					// returned when the process started but never printed the completion line.
					launched = true;
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			return result;
		}

		/// <summary>
		/// The program StartService runs, a setting that the obfuscated name OZW.Z.Z.WW gives; no
		/// file says which of the settings it is (the driver archive is not it), so it fails
		/// plainly.
		/// </summary>
		private static string ServiceProgram
		{
			get { throw new NotSupportedException("no file says which setting names the device service's start program"); }
		}

		private static void OnServiceOutput(object sender, ZALRELIN.Device.AsyncTaskReadLineEventArgs e)
		{
			// The task is completed as soon as the service writes a "Done" line, compared
			// case-insensitively; any other output is ignored.
			if (string.Equals(e.Result, "Done", StringComparison.OrdinalIgnoreCase))
			{
				((KMN)e.Task).YB(true);
			}
		}

		/// <summary>
		/// Starts the background session that receives device notifications.
		/// </summary>
		/// <returns><c>true</c> if the session is running.</returns>
		public static bool Start()
		{
			bool result = false;
			object gate = startLock;
			Monitor.Enter(gate);

			try
			{
				if (listenTask == null)
				{
					// The process-exit handler is attached once per process even when Start is
					// called again after a Stop, so Stop runs only once at exit.
					if (!exitHandlerAdded)
					{
						exitHandlerAdded = true;
						AppDomain domain = AppDomain.CurrentDomain;
						domain.ProcessExit += OnProcessExit;
					}

					FMN connected = new FMN();
					string name = "start service";

					// The listen task receives the connected signal and completes it after its
					// first session attempt, so Start blocks until that attempt succeeds or fails.
					YMN task = new YMN(name, new OMN((listener, state) => Listen(listener, (FMN)state)), connected, (ZALRELIN.Device.SyncCompletedHandler)null, MSL.I);
					task.EV();
					listenTask = task;
					result = ((KMN)connected).VB();
				}
				else
				{
					// A session that is already running counts as success without checking whether
					// it is still connected.
					result = true;
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			return result;
		}

		private static void OnProcessExit(object sender, EventArgs e)
		{
			Stop();
		}

		/// <summary>
		/// Closes the connection and stops the background session.
		/// </summary>
		/// <returns><c>true</c> if a session was running.</returns>
		public static bool Stop()
		{
			// Closing the shared connection first makes a blocking read in Listen fail, which ends
			// its read loop.
			connection.Close();
			YMN task = listenTask;

			if (task != null)
			{
				// listenTask is cleared before the task is stopped, so a Start that runs meanwhile
				// creates a new session.
				listenTask = RIL.I;
				((KMN)task).DL();
			}

			return (object)task != (object)RIL.I;
		}

		/// <summary>
		/// Opens a short-lived connection to check whether the service answers.
		/// </summary>
		public static bool IsServiceAvailable()
		{
			bool result = false;

			using (MuxConnection client = new MuxConnection(5000))
			{
				if (client.Open())
				{
					if (client.SendListListeners())
					{
						DBL error;
						CRX reply;
						result = client.ReceiveResult(out error, out reply) && error == DBL.WL;
					}
				}
			}

			return result;
		}

		private static bool Listen(YMN task, FMN connected)
		{
			bool result = false;

			try
			{
				// Each turn opens a session and reads messages until the read fails or the task is
				// stopped; the loop ends on the first failed open.
				while (((KMN)task).KB)
				{
					try
					{
						result = OpenSession();
					}
					catch (Exception ex)
					{
						result = false;
						JKN.I("failed sessioning connection", ex);
					}

					// The waiting Start is signalled only once, with the outcome of the first
					// session attempt; later reconnects do not signal it again.
					if (connected != null)
					{
						((KMN)connected).YB(result);
						connected = IIL.I;
					}

					if (result)
					{
						try
						{
							// ReadMessage returns zero on success; any other value ends the inner
							// loop and the outer loop then reopens the session.
							while (((KMN)task).KB && ReadMessage() == 0)
							{
								((KMN)task).TB(1);
							}
						}
						catch (Exception ex)
						{
							JKN.I("failed reading messages", ex);
							// Closing the connection after a read failure lets the next
							// OpenSession start from a fresh connection.
							connection.Close();
						}
					}
					else
					{
						break;
					}
				}
			}
			finally
			{
				// However the loop ends, every tracked device is removed with a detached event and
				// listenTask is cleared, so a later Start can run again.
				RemoveAllDevices();
				listenTask = RIL.I;
			}

			return result;
		}

		private static bool OpenSession()
		{
			bool result = false;

			if (connection.Open())
			{
				DBL error;

				// The loop runs again only after a DBL.OL error, once MuxConnection.ProtocolVersion has been switched to
				// another value; any other failure ends it after one attempt.
				while (connection.Listen())
				{
					CRX reply;
					result = connection.ReceiveResult(out error, out reply) && error == DBL.WL;

					if (result)
					{
						if (reply != null)
						{
							// A "DeviceClass" of "MacIOS", compared case-insensitively, sets
							// YBL.DL; any other value, including a missing key, sets YBL.Z.
							FRX root = reply.ContentDict;
							string deviceClass = root.TryGetValue("DeviceClass", string.Empty);

							if (string.Equals(deviceClass, "MacIOS", StringComparison.OrdinalIgnoreCase))
							{
								serviceStatus = YBL.DL;
							}
							else
							{
								serviceStatus = YBL.Z;
							}
						}

						break;
					}

					if (error == DBL.OL)
					{
						// After a DBL.OL error the value of MuxConnection.ProtocolVersion is changed and the session
						// retried: 0 becomes 1, 1 becomes 0 and 2 becomes 1, so the retries can
						// alternate between 0 and 1 for as long as the error repeats.
						switch (MuxConnection.ProtocolVersion)
						{
							case 0:
								MuxConnection.ProtocolVersion = 1;
								continue;
							case 1:
								MuxConnection.ProtocolVersion = 0;
								continue;
							case 2:
								MuxConnection.ProtocolVersion = 1;
								continue;
							default:
								// For any other value of MuxConnection.ProtocolVersion the error is logged here and again
								// below before the loop ends.
								JKN.I(string.Format("failed session; {0}", (object)error), MKN.Error);
								break;
						}
					}

					JKN.I(string.Format("failed session; {0}", (object)error), MKN.Error);
					break;
				}
			}

			return result;
		}

		private static DBL ReadMessage()
		{
			DBL result = DBL.LL;
			WBL header;
			byte[] data = BPL.I;
			int tag;
			CRX plist;
			result = connection.I(out header, out data, out plist, out tag);

			// A non-zero result from the read is returned unchanged, and Listen then stops reading
			// and reconnects.
			if (result != 0)
			{
				return result;
			}

			// Data that is null is reported as DBL.DL, which also ends the read loop.
			if (data == null)
			{
				JKN.I("failed to read data", MKN.Error);
				return DBL.DL;
			}

			if (header.ml == LBL.LL)
			{
				OBL info = (OBL)SEN.I(data, 0, typeof(OBL));
				OnDeviceAdded(info);
			}
			else if (header.ml == LBL.WL)
			{
				// A detach message carries only the device id, held in the first four bytes of the
				// data.
				int deviceId = BitConverter.ToInt32(data, 0);
				OnDeviceRemoved(deviceId);
			}
			else if (header.ml == LBL.VL && (object)plist != null)
			{
				// Only a dictionary property list is read; its "Attached" and "Detached" messages
				// update a device that is already tracked and never add or remove one.
				if (plist.ContectType == URX.Dictionary)
				{
					FRX message = plist.ContentDict;
					string messageType = message.TryGetValue("MessageType", string.Empty);

					if (messageType != null)
					{
						switch (messageType)
						{
							case "Attached":
								{
									int deviceId = message.TryGetValue("DeviceID", 0);
									AMDeviceId device = devices.FindById(deviceId);
									if (device != null)
									{
										device.OnPaired();
									}
								}
								break;
							case "Detached":
								{
									int deviceId = message.TryGetValue("DeviceID", 0);
									AMDeviceId device = devices.FindById(deviceId);
									if (device != null)
									{
										device.OnUnPaired();
									}
								}
								break;
						}
					}
				}
			}
			else if (header.I > 0)
			{
				JKN.I(string.Format("received unknown packet; id {0} size {1} bytes", (object)header.ml, (object)header.I), MKN.Error);
			}

			return result;
		}

		private static bool ReadDeviceList(YMN task, object state)
		{
			bool result = false;
			OBL info = default(OBL);

			using (MuxConnection client = new MuxConnection(5000))
			{
				while (true)
				{
					if (!client.Open())
					{
						break;
					}

					if (!client.SendListDevices())
					{
						break;
					}

					DBL error;
					CRX reply;

					// A successful reply refreshes the status and adds every listed device;
					// OnDeviceAdded skips ids that are already tracked, so a repeated refresh adds
					// no duplicates.
					if (client.ReceiveResult(out error, out reply) && error == 0)
					{
						FRX root = reply.ContentDict;
						string deviceClass = root.TryGetValue("DeviceClass", string.Empty);

						if (string.Equals(deviceClass, "MacIOS", StringComparison.OrdinalIgnoreCase))
						{
							serviceStatus = YBL.DL;
						}
						else
						{
							serviceStatus = YBL.Z;
						}

						ERX list = MXL.I(((Dictionary<string, object>)root)["DeviceList"]);
						object listLock = ((ArrayList)list).SyncRoot;
						Monitor.Enter(listLock);

						try
						{
							foreach (object entry in (ArrayList)list)
							{
								FRX item = DIL.I(entry);
								FRX properties = DIL.I(((Dictionary<string, object>)item)["Properties"]);
								CNL.I(ref info);
								info.I = item.TryGetValue("DeviceID", 0);
								// ConnectionSpeed is read as a long, and its low 32 bits are kept,
								// going through uint.
								info.mq = (int)(uint)properties.TryGetValue("ConnectionSpeed", 0L);
								info.mo = (ushort)properties.TryGetValue("ProductID", 0);
								info.mp = properties.TryGetValue("SerialNumber", string.Empty);
								OnDeviceAdded(info);
							}
						}
						finally
						{
							Monitor.Exit(listLock);
						}

						result = true;
						break;
					}

					if (error != DBL.OL)
					{
						break;
					}

					// After DBL.OL the list read is tried again only when MuxConnection.ProtocolVersion was 1, which is
					// set to 0 first; any other value ends the loop without a result.
					if (MuxConnection.ProtocolVersion != 1)
					{
						break;
					}

					MuxConnection.ProtocolVersion = 0;
					client.Close();
				}
			}

			return result;
		}

		private static void RemoveAllDevices()
		{
			object gate = devices.SyncRoot;
			Monitor.Enter(gate);

			try
			{
				// Devices are removed from the end of the list, so removing one does not shift the
				// indexes still to be visited.
				for (int i = devices.Count - 1; i >= 0; i--)
				{
					AMDeviceId device = devices[i];
					devices.RemoveAt(i);
					OnDeviceDetached(new DeviceEventArgs(device));
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}
		}

		private static void OnDeviceAdded(OBL info)
		{
			if (JKN.I(MKN.Info))
			{
				MKN level = MKN.Info;
				string format = "found device id: {0}, product id {1}, serial: {2}";
				// CSL.I(2) gives the two arguments for the log line; the format also names a
				// third, {2}.
				object[] args = CSL.I(2);
				args[0] = info.mp;
				args[1] = info.I;
				JKN.I(level, format, args);
			}

			AMDeviceId device = NIL.I;
			object gate = devices.SyncRoot;
			Monitor.Enter(gate);

			try
			{
				// A device is added only when its id is not yet tracked; a repeated add raises no
				// event and completes no waiter.
				if (devices.FindById(info.I) == null)
				{
					device = new AMDeviceId(info.I, info.mo, info.mp, info.mq);
					devices.Add(device);
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			// The attach event and the waiters run outside the list lock, so handlers that read
			// the collection do not block under it.
			if (device != null)
			{
				OnDeviceAttached(new DeviceEventArgs(device));
				CompleteWaiters(true, device.UDID, device);
			}
		}

		private static void OnDeviceRemoved(int deviceId)
		{
			AMDeviceId device = NIL.I;
			object gate = devices.SyncRoot;
			Monitor.Enter(gate);

			try
			{
				device = devices.FindById(deviceId);
				if (device != null)
				{
					devices.Remove(device);
				}
				else
				{
					JKN.I(string.Format("could not find device {0}", (object)deviceId), MKN.Error);
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			if (device != null)
			{
				if (JKN.I(MKN.Info))
				{
					MKN level = MKN.Info;
					string format = "detached device: {0}; product id {1}";
					object[] args = CSL.I(2);
					args[0] = device.UDID;
					args[1] = device.Id;
					JKN.I(level, format, args);
				}

				OnDeviceDetached(new DeviceEventArgs(device));
				// device.I() is called only after the detach handlers have run, so they still see
				// the device before that call.
				device.Dispose();
			}
		}

		/// <summary>
		/// Attempts to determine if the service is running by starting a connection session.
		/// </summary>
		/// <param name="queue"></param>
		/// <param name="status"></param>
		public static bool QueryStatus(GJN queue, ref YBL status)
		{
			bool result = false;

			if (queue != null)
			{
				result = ((YMN)queue).NB((XJN)CreateProbeTask(), 0d);
			}
			else
			{
				try
				{
					result = ProbeSession(null, MSL.I);
				}
				catch (Exception)
				{
					//retain existing value
				}
			}

			// The status is copied to the caller only on success and only when it is non-zero;
			// otherwise the caller's value stays as it was.
			if (result && serviceStatus != 0)
			{
				status = serviceStatus;
			}

			return result;
		}

		private static YMN CreateProbeTask()
		{
			string name = string.Empty;
			YMN task = new YMN(name, new OMN(ProbeSession), (object)null, (ZALRELIN.Device.SyncCompletedHandler)null, MSL.I);
			return task;
		}

		private static bool ProbeSession(YMN task, object state)
		{
			bool result = false;

			using (MuxConnection client = new MuxConnection(5000))
			{
				while (true)
				{
					if (!client.Open())
					{
						break;
					}

					if (!client.Listen())
					{
						break;
					}

					DBL error;
					CRX reply;

					if (client.ReceiveResult(out error, out reply) && error == 0)
					{
						if (reply != null)
						{
							FRX root = reply.ContentDict;
							string deviceClass = root.TryGetValue("DeviceClass", string.Empty);

							if (string.Equals(deviceClass, "MacIOS", StringComparison.OrdinalIgnoreCase))
							{
								serviceStatus = YBL.DL;
							}
							else
							{
								serviceStatus = YBL.Z;
							}
						}

						result = true;
						break;
					}

					if (error != DBL.OL)
					{
						break;
					}

					// Between retries MuxConnection.ProtocolVersion is switched between 1 and any other value, which then
					// becomes 1; a failure other than DBL.OL ends the probe.
					if (MuxConnection.ProtocolVersion == 1)
					{
						MuxConnection.ProtocolVersion = 0;
					}
					else
					{
						MuxConnection.ProtocolVersion = 1;
					}

					client.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Queues a task that reads the list of attached devices from the service.
		/// </summary>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public static XJN RefreshDevices(ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			YMN task = CreateDeviceListTask(completed, state);
			task.PL();
			return task;
		}

		private static YMN CreateDeviceListTask(ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			string name = string.Empty;
			return new YMN(name, new OMN(ReadDeviceList), (object)null, completed, state);
		}

		private static void OnDeviceAttached(DeviceEventArgs e)
		{
			HBL handler = DeviceAttached;

			if (handler != null)
			{
				handler(e);
			}
		}

		private static void OnDeviceDetached(DeviceEventArgs e)
		{
			HBL handler = DeviceDetached;

			if (handler != null)
			{
				handler(e);
			}
		}

		private static void CompleteWaiters(bool success, string serialNumber, AMDeviceId device)
		{
			DeviceWaitTask[] pending;
			object gate = waitersLock;
			Monitor.Enter(gate);

			try
			{
				// The waiters are copied under the lock so that completing them, which removes
				// them from the list, does not change the list while it is walked.
				pending = waiters.ToArray();
			}
			finally
			{
				Monitor.Exit(gate);
			}

			DeviceWaitTask waiter;
			DeviceWaitTask[] items = pending;
			int index = 0;

			while (index < items.Length)
			{
				waiter = items[index];

				// Waiters match on the serial number, compared case-insensitively, and every
				// waiter for that serial is completed by one attach.
				if (string.Equals(waiter.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase))
				{
					waiter.Complete(success, device);
					RemoveWaiter(waiter);
				}

				index++;
			}
		}

		/// <summary>
		/// Returns a task that completes once the device with the given serial number is attached.
		/// </summary>
		public static XJN WaitForDevice(string serialNumber, ZALRELIN.Device.SyncCompletedHandler completed, object state)
		{
			DeviceWaitTask waiter = new DeviceWaitTask(serialNumber, completed, state);
			AddWaiter(waiter);
			return waiter;
		}

		private static void AddWaiter(DeviceWaitTask waiter)
		{
			object gate = waitersLock;
			Monitor.Enter(gate);

			try
			{
				// A device that is already attached completes the waiter at once, and it is never
				// added to the list.
				AMDeviceId device = devices.FindBySerial(waiter.SerialNumber);

				if (device != null)
				{
					waiter.Complete(true, device);
				}
				else
				{
					waiters.Add(waiter);
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}
		}

		private static void RemoveWaiter(DeviceWaitTask waiter)
		{
			object gate = waitersLock;
			Monitor.Enter(gate);

			try
			{
				waiters.Remove(waiter);
			}
			finally
			{
				Monitor.Exit(gate);
			}
		}

		private class DeviceWaitTask : KMN
		{
			private string serialNumber;
			private AMDeviceId device;

			public DeviceWaitTask(string serialNumber, ZALRELIN.Device.SyncCompletedHandler completed, object state) : base(completed, state)
			{
				this.serialNumber = serialNumber;
			}

			protected override void Z(bool value)
			{
				base.Z(value);
			}

			internal void Complete(bool success, AMDeviceId device)
			{
				this.device = device;
				// The result is kept true only when it was already true and this completion
				// succeeded.
				Succeeded = Succeeded && success;
				PW();
			}

			public AMDeviceId Device =>
				device;

			public string SerialNumber =>
				serialNumber;

			/// <summary>
			/// The device is returned as the task's result value.
			/// </summary>
			public override object QL =>
				device;
		}

		private static YMN listenTask;
		private static YBL serviceStatus;
		private static bool exitHandlerAdded;
		/// <summary>
		/// The listen session keeps one connection for its whole life, built with 0, while the
		/// short checks build their own with 5000.
		/// </summary>
		private static MuxConnection connection = new MuxConnection(0);
		private static DeviceCollection devices = new DeviceCollection();
		private static readonly object waitersLock = new object();
		private static readonly object startLock = new object();
		private static List<DeviceWaitTask> waiters = new List<DeviceWaitTask>();

		/// <summary>
		/// Raised when a device is attached.
		/// </summary>
		public static event HBL DeviceAttached;

		/// <summary>
		/// Raised when a device is detached.
		/// </summary>
		public static event HBL DeviceDetached;
	}

	/// <summary>
	/// Carries the device that was attached or detached.
	/// </summary>
	public class DeviceEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="A.DeviceEventArgs"/> class.
		/// </summary>
		/// <param name="device"></param>
		public DeviceEventArgs(AMDeviceId device)
		{
			this.device = device;
		}

		public AMDeviceId Device =>
			device;

		private AMDeviceId device;
	}

	/// <summary>
	/// List of attached devices with lookups by id and serial number.
	/// </summary>
	public class DeviceCollection : List<AMDeviceId>
	{
		/// <summary>
		/// FindById and FindBySerial take the same lock as the manager, which holds it as well
		/// while changing the list; they return null when nothing matches.
		/// </summary>
		public AMDeviceId FindById(int id)
		{
			object gate = SyncRoot;
			Monitor.Enter(gate);

			try
			{
				AMDeviceId device;
				using (List<AMDeviceId>.Enumerator enumerator = GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						device = enumerator.Current;

						if (device.Id == id)
						{
							return device;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			return null;
		}

		public AMDeviceId FindBySerial(string serialNumber)
		{
			object gate = SyncRoot;
			Monitor.Enter(gate);

			try
			{
				AMDeviceId device;
				using (List<AMDeviceId>.Enumerator enumerator = GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						device = enumerator.Current;

						if (string.Equals(device.UDID, serialNumber, StringComparison.OrdinalIgnoreCase))
						{
							return device;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(gate);
			}

			return null;
		}

		/// <summary>
		/// This is the lock of the list's ICollection, and DeviceManager uses it around every
		/// change to the devices.
		/// </summary>
		public object SyncRoot => ((ICollection)this).SyncRoot;
	}

	/// <summary>
	/// Reads and writes pairing records and the host system identifier.
	/// </summary>
	public static class PairingRecords
	{
		private const string PairingSuffix = "_pairing";

		/// <summary>
		/// Attempts to fetch a pairing record from the service or from the legacy lockdown folder.
		/// </summary>
		public static bool TryRead(string name, out byte[] data)
		{
			bool found = false;
			data = null;

			MuxConnection client = new MuxConnection();
			try
			{
				found = client.ReadPairRecord(name, out data);
			}
			finally
			{
				if (client != null)
				{
					((IDisposable)client).Dispose();
				}
			}

			// The record file is read only when the service does not return the record.
			if (!found)
			{
				try
				{
					string path = GetRecordPath(name);

					if (File.Exists(path))
					{
						using (FileStream stream = File.OpenRead(path))
						{
							data = new byte[stream.Length];
							// A single Read must return the whole file; a short read leaves found
							// false, while data still holds the partly filled buffer.
							found = stream.Read(data, 0, data.Length) == data.Length;
						}
					}
				}
				catch (Exception ex)
				{
					JKN.I("failed reading legacy pairing {0}\n{1}", ex);
				}
			}

			return found;
		}

		/// <summary>
		/// Attempts to load a pairing record from the service or from the legacy lockdown folder.
		/// </summary>
		public static PairRecordData Load(string name)
		{
			byte[] data;

			if (TryRead(name, out data))
			{
				return new PairRecordData(CRX.FromData(data, 0, data.Length, DMX.Auto).ContentDict, false);
			}

			return null;
		}

		/// <summary>
		/// Attempts to save a pairing record to the main service cache.
		/// </summary>
		public static bool Save(string name, PairRecordData record)
		{
			return Save(name, record.ToPList(true));
		}

		/// <summary>
		/// Attempts to save a pairing record to the service, falling back to the legacy lockdown folder.
		/// </summary>
		public static bool Save(string name, FRX record)
		{
			bool saved = false;
			byte[] data = new CRX(record).ToBytes(DMX.Binary);

			using (MuxConnection client = new MuxConnection())
			{
				saved = client.SavePairRecord(name, data);
			}

			// When the service does not take the record, it is written to the record path under
			// the same name.
			if (!saved)
			{
				string path = GetRecordPath(name);
				saved = WriteFile(path, record);
			}

			return saved;
		}

		/// <summary>
		/// Attempts to save a host pairing record to a cache file.
		/// </summary>
		public static bool SaveHostRecord(string name, PairRecordData record)
		{
			FRX data = record.ToPList(true);
			// Host records are kept only in a file named with the "_pairing" suffix and never sent
			// to the service.
			string path = GetRecordPath(OPL.I(name, PairingSuffix));
			return WriteFile(path, data);
		}

		/// <summary>
		/// Writes a record to the given file, creating its folder when needed.
		/// </summary>
		public static bool WriteFile(string path, FRX record)
		{
			bool written = false;
			try
			{
				FileInfo file = new FileInfo(path);

				if (!file.Directory.Exists)
				{
					file.Directory.Create();
				}

				new CRX(record).Save(path, DMX.Xml);

				written = true;
			}
			catch (Exception ex)
			{
				JKN.I("failed writing legacy pairing {0}\n{1}", ex);
			}

			return written;
		}

		/// <summary>
		/// Removes a saved pairing record.
		/// </summary>
		public static bool Delete(string name)
		{
			bool deleted = false;

			MuxConnection client = new MuxConnection();
			try
			{
				deleted = client.DeletePairRecord(name);
			}
			finally
			{
				if (client != null)
				{
					((IDisposable)client).Dispose();
				}
			}

			if (!deleted)
			{
				try
				{
					string path = GetRecordPath(name);
					FileInfo file = new FileInfo(path);

					if (file.Exists)
					{
						file.Delete();
					}

					// When the service does not delete the record, the file is deleted; a file
					// that is not there still counts as deleted.
					deleted = true;
				}
				catch (Exception ex)
				{
					JKN.I("failed writing legacy pairing {0}\n{1}", ex);
				}
			}

			return deleted;
		}

		/// <summary>
		/// Attempts to remove host pairing record from a cache file.
		/// </summary>
		public static bool DeleteHostRecord(string name)
		{
			bool deleted = false;

			try
			{
				string path = GetRecordPath(OPL.I(name, PairingSuffix));
				FileInfo file = new FileInfo(path);

				if (file.Exists)
				{
					file.Delete();
				}

				deleted = true;
			}
			catch (Exception ex)
			{
				JKN.I("failed writing legacy pairing {0}\n{1}", ex);
			}

			return deleted;
		}

		/// <summary>
		/// Reads the host system identifier from the service or from the legacy configuration file.
		/// </summary>
		public static bool TryReadSystemBuid(out string buid)
		{
			bool found = false;

			MuxConnection client = new MuxConnection();
			try
			{
				found = client.ReadBuid(out buid);
			}
			finally
			{
				if (client != null)
				{
					((IDisposable)client).Dispose();
				}
			}

			if (!found)
			{
				try
				{
					string path = GetSystemConfigurationPath();

					if (File.Exists(path))
					{
						CRX config = CRX.FromFile(path, DMX.Auto);
						buid = config.ContentDict.TryGetString("SystemBUID");
						// An empty or missing "SystemBUID" value counts as not found.
						found = !string.IsNullOrEmpty(buid);
					}
				}
				catch (Exception ex)
				{
					JKN.I("failed reading legacy system BUID {0}\n{1}", ex);
				}
			}

			return found;
		}

		public static string GetRecordPath(string name)
		{
			// The platform checks decide the folder: the common application data folder in one
			// case, /var/db/lockdown in the next and /var/lib/lockdown otherwise.
			if (JEN.LL)
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format("Apple/Lockdown/{0}", (object)name));
			}
			else if (JEN.OL)
			{
				return string.Format("/var/db/lockdown/{0}", (object)name);
			}

			return string.Format("/var/lib/lockdown/{0}", (object)name);
		}

		private static string GetSystemConfigurationPath()
		{
			if (JEN.LL)
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Apple/Lockdown/SystemConfiguration.plist");
			}
			else if (JEN.OL)
			{
				return "/var/db/lockdown/SystemConfiguration.plist";
			}
			return "/var/lib/lockdown/SystemConfiguration.plist";
		}

		public static string CreateSystemBuid()
		{
			return CYN.I(Guid.NewGuid());
		}

		/// <summary>
		/// Writes the host system identifier to the legacy configuration file.
		/// </summary>
		public static bool WriteSystemBuid(string buid)
		{
			bool written = false;

			try
			{
				string path = GetSystemConfigurationPath();
				FileInfo file = new FileInfo(path);

				if (!file.Directory.Exists)
				{
					file.Directory.Create();
				}

				FRX config = new FRX();
				config["SystemBUID"] = buid;
				new CRX(config).Save(path, DMX.Xml);

				written = true;
			}
			catch (Exception ex)
			{
				JKN.I("failed reading legacy system BUID {0}\n{1}", ex);
			}

			return written;
		}
	}

	/// <summary>
	/// Writes a string array in "streamtyped" form.
	/// </summary>
	public class TypedStreamWriter
	{
		private const ushort Header = 0x0B04;
		private const ushort Trailer = 0x8686;
		private static readonly byte[] VersionMarker;
		private static readonly byte[] ClassMarker;
		private static readonly byte[] SuperclassMarker;
		private static readonly byte[] StringMarker;
		private static readonly byte[] ObjectMarker;
		private static readonly byte[] LengthMarker;
		private static readonly byte[] CStringMarker;
		private static readonly byte[] ReservedMarker;
		private static readonly byte[] TypeMarker;
		private static readonly byte[] EndMarker;
		private const string StreamType = "streamtyped";

		private List<string> values = new List<string>();

		public TypedStreamWriter() {}

		public void Add(string value)
		{
			values.Add(value);
		}

		/// <summary>
		/// Writes the array contents in "streamtyped" form.
		/// </summary>
		/// <param name="stream"></param>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);

			writer.Write(Header);
			writer.Write(Encoding.UTF8.GetBytes(StreamType));
			writer.Write(VersionMarker);

			WriteString(writer, "@");

			writer.Write(ClassMarker);

			WriteString(writer, "NSMutableArray");

			writer.Write(ClassMarker);

			WriteString(writer, "NSArray");

			writer.Write(SuperclassMarker);

			WriteString(writer, "NSObject");

			writer.Write(ClassMarker);

			WriteString(writer, "iI");

			writer.Write(StringMarker);

			// Only the first value is written, so Write throws when the list is empty, and any
			// later values are never written.
			WriteString(writer, values[0]);

			writer.Write(LengthMarker);

			// The length written is that value's character count, which differs from its UTF-8
			// byte count when the value holds characters outside ASCII.
			WriteLength(writer, values[0].Length);

			writer.Write(CStringMarker);

			WriteString(writer, "*");

			writer.Write(TypeMarker);

			WriteString(writer, "T@");

			writer.Write(ObjectMarker);

			WriteString(writer, "@");

			writer.Write(ClassMarker);

			WriteString(writer, "NSMutableString");

			writer.Write(EndMarker);

			writer.Write(Trailer);
		}

		private void WriteLength(BinaryWriter writer, int length)
		{
			// Lengths from 0 to 127 take one byte; up to 32767, the marker 129 and then a 2-byte
			// ushort; beyond that, the marker 130 and a 4-byte uint. For example, 200 is written
			// as 129, 200, 0.
			if (length > 32767)
			{
				writer.Write((byte)130);
				writer.Write((uint)length);
			}
			else if (length > 127)
			{
				writer.Write((byte)129);
				writer.Write((ushort)length);
			}
			else
			{
				writer.Write((byte)length);
			}
		}

		public void WriteString(BinaryWriter writer, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value);

			WriteLength(writer, bytes.Length);

			writer.Write(bytes);
		}

		/// <summary>
		/// Gets the array contents in "streamtyped" form.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				try
				{
					Write(stream);
					return stream.ToArray();
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads a string array in "streamtyped" form.
	/// </summary>
	public class TypedStreamReader
	{
		private const ushort Header = 0x0B04;
		private const ushort Trailer = 0x8686;
		private const string StreamType = "streamtyped";

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal unsafe struct StreamHeader
		{
			public ushort Version;
			public fixed byte Signature[11];
			public fixed byte Remainder[9];
		}

		private List<string> values = new List<string>();
		private static Dictionary<string, int> classIndexes;

		private void ReadStrings(byte[] data, ref int offset)
		{
			// Each entry is taken as five skipped bytes, then a one-byte length and that many
			// UTF-8 bytes. The loop stops once fewer than six bytes remain, and the two bytes
			// after that are skipped.
			while (offset <= data.Length - 6)
			{
				offset = offset + 5;
				int length = data[offset];
				offset = offset + 1;
				string value = Encoding.UTF8.GetString(data, offset, length);
				offset = offset + length;
				values.Add(value);
			}

			offset = offset + 2;
		}

		private void Skip(byte[] data, ref int offset) {}

		public IList<string> Values => values;
	}

	/// <summary>
	/// Reads and writes property lists in binary form.
	/// </summary>
	[YYN]
	[Obsolete]
	public static class BinaryPropertyList
	{
		public static CRX Load(string fileName)
		{
			return CRX.FromFile(fileName, DMX.Binary);
		}

		public static CRX Load(Stream stream)
		{
			return CRX.FromStream(stream);
		}

		public static CRX Load(byte[] bytes, int offset, int count)
		{
			return CRX.FromData(bytes, offset, count, DMX.Binary);
		}

		[YYN]
		public static byte[] ToBytes(CRX file)
		{
			return file.ToBytes(DMX.Binary);
		}

		[YYN]
		public static byte[] ToBytes(FRX dictionary)
		{
			return new CRX(dictionary).ToBytes(DMX.Binary);
		}

		[YYN]
		public static byte[] ToBytes(ERX array)
		{
			return new CRX(array).ToBytes(DMX.Binary);
		}

		[YYN]
		public static void Save(ERX array, string fileName)
		{
			new CRX(array).Save(fileName, DMX.Binary);
		}

		[YYN]
		public static void Save(CRX file, Stream stream)
		{
			file.Save(stream, DMX.Binary);
		}

		[YYN]
		public static void Save(CRX file, string fileName)
		{
			file.Save(fileName, DMX.Binary);
		}

		[YYN]
		public static void Save(FRX dictionary, string fileName)
		{
			new CRX(dictionary).Save(fileName, DMX.Binary);
		}

		public static CRX Parse(byte[] bytes)
		{
			return CRX.FromData(bytes, 0, bytes.Length, DMX.Binary);
		}

		public static ERX ParseArray(byte[] bytes)
		{
			return CRX.FromData(bytes, 0, bytes.Length, DMX.Binary).ContentArray;
		}

		public static FRX ParseDictionary(byte[] bytes)
		{
			return CRX.FromData(bytes, 0, bytes.Length, DMX.Binary).ContentDict;
		}
	}
}
