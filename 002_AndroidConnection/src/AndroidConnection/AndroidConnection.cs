/*
 * Creates and runs ADB connections to Android devices: USB-attached ones, ones reached over TCP,
 * and manually entered network addresses. AndroidConnectionFactory turns ADB's device list or a
 * typed address into AdbWirelessDevice objects, and these create WirelessAdbConnection instances;
 * UsbAdbConnection serves USB devices. Opening a USB connection first resolves which ADB serial
 * belongs to the device (ResolveSerialTask). It then either polls until the device appears
 * (WaitForDeviceTask) or runs AdbStateTask, which polls and watches the ADB state until the device
 * is online, in the wrong mode or unauthorized, and then reads its name, OS version and model. The
 * tasks write ConnectionStatus and ConnectionNotification values into the connection's SQ and XQ,
 * and they check XQ before posting so the same notice is not posted twice in a row. Every command
 * text and format string comes from StringTable, which looks strings up by byte offset in a
 * manifest resource unpacked by ResourceDecoder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using ZALRELIN.Device;
using ZALRELIN.Device.Connection;
using A;
using IConnection = A.RUQ;
using ConnectionBase = A.HDB;
using UsbConnectionBase = A.NDB;
using ConnectionState = A.CUQ;
using ConnectionStatus = A.YUQ;
using ConnectionNotification = A.EUQ;
// The task's step kind (014 reports its steps with it); it has no waiting-for-device or
// no-permissions step, so those report the plain step I.
using StatusKind = A.IAN;
using OpenMode = A.KUQ;
using ConnectionKind = A.GUQ;
using OpenOptions = A.SDB;
using RebootMode = A.LDB;
using RemoveReason = A.UOB;
using IRemovableConnection = A.TUQ;
using IConnectable = A.MUQ;
using IRebootableConnection = A.AUQ;
using AsyncTask = A.YMN;
using EngineTask = A.YMN;
using ProcessTask = A.OJN;
using IAsyncOperation = A.XJN;
using DeviceMode = A.ZOB;
using DeviceNode = A.GOB;

namespace AndroidConnection
{
	/// <summary>
	/// Entry points that turn ADB output or a user-given address into device objects and connect
	/// tasks.
	/// </summary>
	internal static class AndroidConnectionFactory
	{
        #region Public Static Methods

		/// <summary>
		/// Queries ADB once for the attached serials and adds a device only for serials that
		/// contain a colon, the host:port form. USB serials without a colon are left out, so each
		/// added device is one reached over TCP.
		/// </summary>
		public static void AddAdb(AsyncTask item, IList<Device> output) 
		{
			string[] serialNumbers = AdbCommands.GetDevices(item);

			foreach (string serial in serialNumbers) { if (serial.IndexOf(':') >= 0) { Device existing = new AdbWirelessDevice(serial); output.Add(existing); } }
		}

        /// <summary>
        /// Returns null unless the type is Adb and the address is non-empty. Otherwise it returns a
        /// command task that has not been started; the caller runs it and gets completedCallback
        /// with token.
        /// </summary>
        public static IAsyncOperation CreateConnect(ConnectionType connectionType, string address, string password, SyncCompletedHandler completedCallback, object token)
        {
            if (!String.IsNullOrEmpty(address) && connectionType == ConnectionType.Adb)
            {
                // When the address does not contain the table string at offset 1, the string at
                // offset 4 is appended, so a bare address gets the same form as one that already
                // has the suffix.
                if (!address.Contains(StringTable.Get(1))) { address = address + StringTable.Get(4); }
                
                AdbWirelessDevice device = new AdbWirelessDevice(address);
                
                EngineTask task = AdbCommands.CreateCommandTask(string.Format(StringTable.Get(15), address), string.Empty, completedCallback, token);
                // The task carries the new device as its Context so the completion handler can
                // reach it. The command is run with an empty serial, so it is not aimed at any one
                // attached device.
                task.Context = device;
                
                return task;
            }
            return null;
        }

        #endregion Public Static Methods

	} // class AndroidConnectionFactory

	/// <summary>
	/// Accepts a string argument and keeps nothing from it.
	/// </summary>
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str) {}
	}

	/// <summary>
	/// Device found over TCP, identified only by its ADB serial (host:port).
	/// </summary>
	internal class AdbWirelessDevice : Device
	{
		private string serialNumber;

		public AdbWirelessDevice(string serial)
		{
			this.serialNumber = serial;
		}
		public string SerialNumber { get { return serialNumber; } }
		public ConnectionType TransportType { get { return ConnectionType.Adb; } }
		
		/// <summary>
		/// Casts the connection to ConnectionBase and its DB to AndroidDeviceInfo, so any other
		/// kind throws InvalidCastException. A match needs a case-sensitive serial match, an Adb
		/// transport, and the connection's NQ equal to Wireless.
		/// </summary>
		public bool Matches(IConnection connection)
		{
			bool ret;
			AndroidDeviceInfo info = (AndroidDeviceInfo)((ConnectionBase)connection).DB;
			
			if (string.Equals(serialNumber, info.Id) && info.Transport == TransportType) 
			   { ret = connection.NQ == Kind; }
			else
			   { ret = false; }
			   
			return ret;
		}

		public ConnectionKind Kind { get { return ConnectionKind.Wireless; } }

		/// <summary>
		/// The serial fills both the id and the address of the new info, and the display name is
		/// built from table format 38.
		/// </summary>
		public IConnection CreateConnection()
		{
			AndroidDeviceInfo info = new AndroidDeviceInfo(serialNumber, serialNumber, string.Empty, string.Empty, string.Empty, string.Format(StringTable.Get(38), serialNumber), TransportType, string.Empty, string.Empty, false);
			
			string[] parts = serialNumber.Split(new char[] { ':' });
			if (parts.Length >= 2) { info.IPAddress = parts[0]; }
			
			return new WirelessAdbConnection(info);
		}
	} // AdbWirelessDevice

	/// <summary>
	/// Finds the ADB serial that belongs to a USB device and writes it into device.AdbSerial. It
	/// returns true only when a serial was adopted.
	/// </summary>
	internal class ResolveSerialTask : EngineTask
	{
		private UsbAdbConnection connection;
		/// <summary>
		/// Static, so it is shared by every instance. A run that starts while another is in
		/// progress returns false at once without querying ADB.
		/// </summary>
		private static bool running;

		public ResolveSerialTask(UsbAdbConnection connection)
		{
			this.connection = connection;
		}

		protected override bool I(object state)
		{
			string serialNumber = null;
			bool resolved = false;
			UsbAndroidDevice device = connection.Device;

			if (connection.UsesAdb)
			{
				if (!running)
				{
					running = true;
					try
					{
						DeviceNode node = device.DeviceNode;
						string serial = device.AdbSerial;
						// Length of the stored serial, where null counts as 0. Serials of length 0
						// to 2 may only match exactly, never by prefix.
						int length = serial == null ? 0 : serial.Length;
						bool found = false;

						AdbCommands.GetDevices(this);
						string[] serials = AdbCommands.GetDevices(this);

						foreach (string candidate in serials)
						{
							if (string.IsNullOrEmpty(candidate)) { continue; }

							// A candidate is accepted without the prefix test when it equals the
							// stored serial (ignoring case), equals the serial plus the suffix
							// formatted from node.UL and node.DW, or, when the stored serial is
							// empty, equals table string 106. Any other candidate falls into the
							// prefix test below.
							if (string.Compare(candidate, serial, true) != 0
								&& string.Compare(candidate, serial + string.Format(StringTable.Get(81), node.UL, node.DW), true) != 0
								&& (length != 0 || candidate != StringTable.Get(106)))
							{
								// Prefix test. The candidate must be at least as long as the
								// stored serial and start with it, ignoring case. Example: stored
								// "ABC123" accepts "abc123xyz" but rejects "ABC12". The first
								// accepted candidate wins.
								if (length <= 2) { continue; }
								if (candidate.Length < length) { continue; }
								if (string.Compare(candidate.Substring(0, length), serial.Substring(0, length), true) != 0) { continue; }
							}

							found = true;
							resolved = true;
							device.AdbSerial = candidate;
							break;
						}

						// Fallback when no listed name matched: ask each candidate for its serial
						// number and compare it with the USB serial number.
						if (!found)
						{
							bool allOnline = true;

							foreach (string candidate in serials)
							{
								if (string.IsNullOrEmpty(candidate)) { continue; }

								// Each query gets a timeout argument of 10000. A successful query
								// whose value equals device.SerialNumber (ignoring case) adopts
								// that candidate.
								if (AdbCommands.TryGetSerialNumber(this, candidate, 10000, ref serialNumber))
								{
									if (string.Equals(serialNumber, device.SerialNumber, StringComparison.OrdinalIgnoreCase))
									{
										device.AdbSerial = candidate;
										resolved = true;
										break;
									}
								}

								// Stays true only while every candidate checked so far reports
								// AdbState.Device. After the first one that does not, no further
								// states are queried.
								if (allOnline)
								{
									if (AdbCommands.GetState(this, candidate) != AdbState.Device) { allOnline = false; }
								}
							}

							// Last resort: when ADB lists exactly one entry and it was not in
							// Device state, that entry is adopted even though its serial number
							// was not confirmed.
							if (!allOnline && serials.Length == 1)
							{
								device.AdbSerial = serials[0];
								resolved = true;
							}
						}
					}
					catch (Exception exception)
					{
						// Any failure is logged and swallowed, so the method returns whatever was
						// resolved before the exception. The finally block clears the static flag
						// so later runs can proceed.
						JKN.Log(StringTable.Get(109), exception);
					}
					finally
					{
						running = false;
					}
				}
			}

			return resolved;
		}
	} // ResolveSerialTask

	/// <summary>
	/// Connection to a USB-attached Android device that talks through ADB using the serial resolved
	/// by ResolveSerialTask.
	/// </summary>
	internal class UsbAdbConnection : UsbConnectionBase, IConnection, IAdbConnection, IDisposable, IServiceProvider, IServiceContainer, IRemovableConnection, IConnectable, IRebootableConnection
	{
		/// <summary>
		/// Set by a successful EngineConnect from table format 343 with address and port;
		/// EngineDisconnect uses it to drop that TCP link.
		/// </summary>
		private string connectString;
		/// <summary>
		/// Keeps every session task that OL starts.
		/// </summary>
		private readonly ITaskTracker sessionTasks = new TaskTracker();
		
		public UsbAdbConnection(UsbAndroidDevice device) : base(device) 
		{
		}

		/// <summary>
		/// Builds the state flags from what the system and ADB show. Opened and Usable are always
		/// set. Authorized is set outside debug mode, and in debug mode only when the ADB interface
		/// node passes the checks below. Present is set when a USB node exists or ADB reports the
		/// device online.
		/// </summary>
		public override ConnectionState LL()
		{
			ConnectionState connectionState = ConnectionState.Opened | ConnectionState.Usable;
				
			if (!DebugMode.IsInDebugMode) { connectionState |= ConnectionState.Authorized; }

			DeviceNode usbNode = Device.GetUsbNode();

			if (usbNode != null) 
			{	
				DeviceNode deviceNode = Device.DeviceNode;
				
				connectionState |= ConnectionState.Present;
			
				if (DebugMode.IsInDebugMode)
				{
					// In debug mode usbNode is replaced with the ADB interface node, and
					// Authorized depends on that node instead of the plain USB node.
					usbNode = Device.GetAdbInterfaceNode();
			
					if (deviceNode.PW == DeviceNodeStatus.Ok && usbNode != null) 
					{
						if (usbNode.VL != AndroidUsb.InterfaceClassGuid)
						{
							// Either the interface node's PW is Ok, or its NW has bit 0x2 set and
							// bit 0x400 clear. Example: NW 0x0A gives 0x0A & 0x402 = 0x2, which
							// passes; NW 0x402 gives 0x402, which fails.
							if (usbNode.PW == DeviceNodeStatus.Ok || usbNode.PW != DeviceNodeStatus.Ok && ((int)usbNode.NW & 0x402) == 2)
							{
								connectionState |= ConnectionState.Authorized;
							}
						}
					}
				}
				else
				{
					connectionState |= ConnectionState.Authorized;
				}
			} 
			else if (Device.IsAdbOnline()) { connectionState |= ConnectionState.Present; }

			// Every computed state is recorded in ConnectionDataCollector.
			ConnectionDataCollector.Add(this, ConnectionDataCollectorKeys.ConnectionState, connectionState.ToString());
			
			return connectionState;
		}

		/// <summary>
		/// Runs a ResolveSerialTask under the given task and returns the result of BB.
		/// </summary>
		internal bool ResolveSerial(AsyncTask task)
		{
			ResolveSerialTask resolveTask = new ResolveSerialTask(this);

			return task.BB(resolveTask);
		}
		
		/// <summary>
		/// With wait set, the serial is resolved before base.JL opens the connection.
		/// </summary>
		public bool Open(AsyncTask task, bool wait)
		{
			if (wait) { ResolveSerial(task); }
			
			return base.JL(task, FUQ.LL, IntPtr.Zero, OpenOptions.Normal);
		}

		/// <summary>
		/// Open path. Bootloader or Recovery mode is refused with WrongMode. WaitForDevice mode
		/// only waits for the device. Every other mode resolves the serial and then runs
		/// AdbStateTask.
		/// </summary>
		protected override bool QL(GJN parent, OpenMode mode, OpenOptions options) 
		{
			AsyncTask task = (AsyncTask)parent;
			UsbAndroidDevice device = Device;
			DeviceMode deviceMode = device.Mode;
			
			if (deviceMode == DeviceMode.Bootloader || deviceMode == DeviceMode.Recovery)
			{
				base.SQ = ConnectionStatus.WrongMode;
				PB(task, -1);
				return false;
			}

			if (mode == OpenMode.WaitForDevice)
			{
				WaitForDeviceTask waitTask = new WaitForDeviceTask(this);
				return task.BB(waitTask, StringTable.Get(138), StatusKind.I, 1d);
			}

			// The serial is resolved before AdbStateTask is created so its first state query uses
			// the current serial. If ZL is true afterwards, the open stops before any state query.
			ResolveSerial(task);
			if (task.ZL) { return false; }

			AdbStateTask stateTask = new AdbStateTask(this, mode);
			return task.BB(stateTask);
		} // EngineOpen

		protected override bool BL(GJN task, object state) 
		{ 
            return base.BL(task, state);
		}

		/// <summary>
		/// Reboot. Only Bootloader and Recovery get a command from the table here; any other mode
		/// keeps the empty command unless it is Download on the ADB path. The device's current mode
		/// chooses the tool: ADB in Normal or Recovery, Fastboot in Sideload or Bootloader. Any
		/// other device mode returns false.
		/// </summary>
		protected override bool VL(GJN parent, RebootMode mode)
		{
			AsyncTask task = (AsyncTask)parent;
			if (OB(mode))
			{
				string command = string.Empty;

				switch (mode)
				{
					case RebootMode.Bootloader:
						command = StringTable.Get(173);
						break;
					case RebootMode.Recovery:
						command = StringTable.Get(186);
						break;
				}

				switch (Device.Mode)
				{
					case DeviceMode.Normal:
					case DeviceMode.Recovery:
						if (GW(mode))
						{
							// Download has its own command (table 221), and only on the ADB path;
							// on the Fastboot path it keeps the empty command.
							if (mode == RebootMode.Download) { command = StringTable.Get(221); }
							return task.BB(AdbCommands.CreateCommandTask(command, Device.AdbSerial, null, null));
						}
						break;
					case DeviceMode.Sideload:
					case DeviceMode.Bootloader:
						if (GW(mode))
						{
							// Fastboot.Run counts as success when it returns null or an empty
							// string.
							return string.IsNullOrEmpty(Fastboot.Run(task, command, Device.AdbSerial));
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Starts an ADB session task on the device serial and records it in sessionTasks before
		/// running it.
		/// </summary>
		protected override bool OL(GJN parent, object state)
		{
			AsyncTask task = (AsyncTask)parent;
			EngineTask sessionTask = AdbCommands.CreateSessionTask(Device.AdbSerial, null, null);
			sessionTasks.Add(sessionTask);
			return task.BB(sessionTask);
		}

		/// <summary>
		/// Resets ADB state before the base removal runs.
		/// </summary>
		protected override bool PL(GJN task, RemoveReason reason)
		{
			AdbCommands.Reset((AsyncTask)task);
			return base.PL(task, reason);
		}

		/// <summary>
		/// localPort is passed by reference so AdbCommands.CreateForward can hand back the port it
		/// used.
		/// </summary>
		public bool CreateForward(AsyncTask task, ref int localPort, int remotePort)
		{
			return AdbCommands.CreateForward(task, ref localPort, remotePort, Device.AdbSerial);
		}

		public bool RemoveForward(AsyncTask task, int localPort)
		{
			return AdbCommands.RemoveForward(task, localPort, Device.AdbSerial);
		}

		public bool EngineConnect(AsyncTask task, IPEndPoint tcpUsbForward)
		{
			int port = 5555;		
			IPAddress address = null;
			
			if (tcpUsbForward != null)
			{
				if (tcpUsbForward.Port != 0) { port = tcpUsbForward.Port; }
				address = tcpUsbForward.Address;
			}
			
			if (port == 0) { port = 5555; }

			// IPAddress.None counts as no address, so the device is asked for its address instead.
			if (address == IPAddress.None) { address = null; }
			
			string serial = Device.AdbSerial;
			string error = null, addressString = null;
			bool ret = false;
			
			if (address == null)
			{
				// The shell output is read as the device's IP address. IPAddress.Parse throws
				// FormatException on text that is not an address.
				if (AdbCommands.RunShell(task, Device.AdbSerial, StringTable.Get(252), -1, ref addressString))
				{ if (!string.IsNullOrEmpty(addressString)) { address = IPAddress.Parse(addressString); } }
			}
			
			string tcpCmd = string.Format(StringTable.Get(293), port.ToString(NumberFormatInfo.InvariantInfo));

			// The TCP switch goes to the USB serial. The connect command (table 312) is sent only
			// when the switch worked and an address is known, and it goes without a serial because
			// the target is given by address and port.
			if (AdbCommands.RunCommand(task, tcpCmd, serial, ref error)
			 && address != null)
			{
				ret = AdbCommands.RunCommand(task, string.Format(StringTable.Get(312), address, port.ToString(NumberFormatInfo.InvariantInfo)), string.Empty, ref error);
			} 
			
			// Only a full success stores the address on the device, remembers connectString and
			// raises AW.
			if (ret)
			{
				Device.IPAddress  = address.ToString();
				connectString = string.Format(StringTable.Get(343), address, port.ToString());
				AW(EventArgs.Empty);
			}
			
			return ret;
		}

		/// <summary>
		/// Drops the remembered TCP link first, if there is one, then sends table command 387 over
		/// USB. Only the second command decides the result, and AW is raised either way.
		/// </summary>
		public bool EngineDisconnect(AsyncTask task) 
		{ 			   
			string error = null;
			
			if (!string.IsNullOrEmpty(connectString)) { AdbCommands.RunCommand(task, string.Format(StringTable.Get(358), connectString), string.Empty, ref error); }
			
			bool ret = AdbCommands.RunCommand(task, StringTable.Get(387), Device.AdbSerial, ref error);
									
			AW(EventArgs.Empty);
			return ret;
		}

		public override bool WL(GJN task, bool force) { return base.WL(task, force); }

		public bool UsesAdb { get { return true; } }

		/// <summary>
		/// Hides the base member with the same data typed as UsbAndroidDevice. The cast fails if DB
		/// holds another type.
		/// </summary>
		public new UsbAndroidDevice Device { get { return (UsbAndroidDevice)base.DB; } }
	} // UsbAdbConnection

	/// <summary>
	/// Polls until the device shows up over ADB or USB, or until the connection's SQ is set to Idle
	/// or ZL becomes true.
	/// </summary>
	internal class WaitForDeviceTask : EngineTask
	{
		private UsbAdbConnection connection;

		public WaitForDeviceTask(UsbAdbConnection connection)
		{
			this.connection = connection;
		}

		protected override bool I(object state)
		{
			bool found = false;
			UsbAndroidDevice device = connection.Device;

			// If the device is already online over ADB, the method returns true at once and
			// neither SQ nor the status changes.
			if (!(found = device.IsAdbOnline()))
			{
				connection.SQ = ConnectionStatus.WaitingForDevice;
				bool restarted = false;

				// The loop ends when ZL becomes true or when something outside this method sets SQ
				// to Idle. Either way found stays false.
				while (connection.SQ != ConnectionStatus.Idle && !ZL)
				{
					found = device.IsAdbOnline() || device.GetUsbNode() != null;
					if (found) { break; }

					if (connection.XQ != ConnectionNotification.WaitingForDevice)
					{
						// The waiting notice is posted only when XQ does not already hold it, so
						// repeated passes do not post it again.
						SetStatus(StringTable.Get(138), StatusKind.I, ConnectionNotification.WaitingForDevice);
					}

					// device.DeviceNode.I(true) is called once, on the first pass only.
					if (!restarted)
					{
						restarted = true;
						device.DeviceNode.I(true);
					}

					// TB(200) runs between polls.
					TB(200);
				}

				// After a find, SQ becomes DeviceFound and TB(3000) runs before returning.
				if (found)
				{
					connection.SQ = ConnectionStatus.DeviceFound;
					TB(3000);
				}
			}

			return found;
		}

		/// <summary>
		/// Shows the status as a step of the task, of its kind, and notes the connection's notice.
		/// </summary>
		private void SetStatus(string text, StatusKind kind, ConnectionNotification notice)
		{
			WB(text, kind);
			connection.XQ = notice;
		}
	} // WaitForDeviceTask

	/// <summary>
	/// Brings an opened connection to the online ADB state. It polls the state, reacts to
	/// wrong-mode, unauthorized and no-permissions states, and between polls watches state lines
	/// from a watcher process.
	/// </summary>
	internal class AdbStateTask : EngineTask
	{
		/// <summary>
		/// All four flags that count as a fully usable USB connection; Unauthorized triggers a
		/// single retry only when LL reports every one of them.
		/// </summary>
		private const ConnectionState FullyConnected = ConnectionState.Authorized | ConnectionState.Present | ConnectionState.Opened | ConnectionState.Usable;

		private ConnectionBase connection;
		private OpenMode mode;
		/// <summary>
		/// The current state watcher, stored so OnAdbSerialChanged can point it at a new serial
		/// while it runs.
		/// </summary>
		private ProcessTask stateTask;
		/// <summary>
		/// lastState and stateTimer measure how long the watcher has reported the same state text;
		/// see OnStateLineRead.
		/// </summary>
		private string lastState;
		private Stopwatch stateTimer;

		public AdbStateTask(ConnectionBase connection, OpenMode mode)
		{
			this.connection = connection;
			this.mode = mode;
		}

		/// <summary>
		/// When the device serial changes mid-watch, a watcher that implements ISerialTask is given
		/// the new serial. Empty serials are ignored.
		/// </summary>
		private void OnAdbSerialChanged(object sender, EventArgs e)
		{
			ISerialTask serialTask = stateTask as ISerialTask;
			if (serialTask != null)
			{
				string serial = Device.AdbSerial;
				if (!string.IsNullOrEmpty(serial)) { serialTask.Serial = serial; }
			}
		}

		protected override bool I(object state)
		{
			AndroidDeviceInfo device = Device;
			// Subscribed only for this run and removed in finally, so the handler does not stay
			// attached after the task ends or throws.
			device.AdbSerialChanged += OnAdbSerialChanged;
			try
			{
				return WaitForOnline(device);
			}
			finally
			{
				device.AdbSerialChanged -= OnAdbSerialChanged;
			}
		}

		/// <summary>
		/// Loops until online or ZL. Returns false on Bootloader, Recovery, or Unauthorized on a
		/// USB connection; the first two also set the device mode and WrongMode.
		/// </summary>
		private bool WaitForOnline(AndroidDeviceInfo device)
		{
			bool online = false;
			bool reconnectTried = false;

			while (!ZL && !online)
			{
				AdbState state = AdbCommands.GetState(this, device.AdbSerial);
				ConnectionDataCollector.Add(connection, ConnectionDataCollectorKeys.AdbState, state.ToString());

				// QueryOnly accepts any state other than Offline or Unknown. It breaks out before
				// the Connected status and ReadDeviceProperties, so those steps run only for full
				// opens.
				if (mode == OpenMode.QueryOnly)
				{
					online = state != AdbState.Offline && state != AdbState.Unknown;
					if (online) { break; }
				}

				switch (state)
				{
					case AdbState.Bootloader:
						device.Mode = DeviceMode.Bootloader;
						connection.SQ = ConnectionStatus.WrongMode;
						return false;
					case AdbState.Recovery:
						device.Mode = DeviceMode.Recovery;
						connection.SQ = ConnectionStatus.WrongMode;
						return false;
					case AdbState.Unauthorized:
						UsbConnectionBase usbConnection = connection as UsbConnectionBase;
						if (usbConnection != null)
						{
							// One retry per run. When LL reports every flag in FullyConnected,
							// BB(usbConnection.OB(true)) is tried, and on true the loop goes back
							// to query the state again instead of failing.
							if ((usbConnection.LL() & FullyConnected) == FullyConnected && !reconnectTried)
							{
								reconnectTried = true;
								if (BB(usbConnection.OB(true))) { continue; }
							}

							// SQ and the notice are set only when XQ is not already Unauthorized.
							// The method returns false either way.
							if (connection.XQ != ConnectionNotification.Unauthorized)
							{
								usbConnection.SQ = ConnectionStatus.Unauthorized;
								SetStatus(StringTable.Get(394), StatusKind.khn, ConnectionNotification.Unauthorized);
							}
							return false;
						}
						break;
					// NoPermissions does not end the loop. ADB is reset and the notice posted only
					// on the first time, then the loop goes on to watch and wait.
					case AdbState.NoPermissions:
						connection.SQ = ConnectionStatus.NoPermissions;
						if (connection.XQ != ConnectionNotification.NoPermissions)
						{
							AdbCommands.Reset(this);
							SetStatus(StringTable.Get(415), StatusKind.I, ConnectionNotification.NoPermissions);
						}
						break;
				}

				// WatchState runs only when the polled state is not already Device, because of the
				// short-circuit. Either route marks the connection Connected and reads the device
				// properties once.
				if (state == AdbState.Device || (online = WatchState(this, device, state)))
				{
					online = true;
					connection.SQ = ConnectionStatus.Connected;
					SetStatus(StringTable.Get(447), StatusKind.connected, ConnectionNotification.None);
					ReadDeviceProperties();
					break;
				}

				// Pacing before the next poll depends on the status the steps above set: TB(500)
				// for no permissions, and for Disconnected, DeviceFound or Error a fresh serial
				// resolve followed by TB(3000).
				switch (connection.SQ)
				{
					case ConnectionStatus.NoPermissions:
						state = AdbState.NoPermissions;
						TB(500);
						break;
					case ConnectionStatus.WrongMode:
						state = AdbState.Recovery;
						break;
					case ConnectionStatus.Disconnected:
					case ConnectionStatus.DeviceFound:
					case ConnectionStatus.Error:
						UsbAdbConnection adbConnection = connection as UsbAdbConnection;
						if (adbConnection != null) { adbConnection.ResolveSerial(this); }
						state = AdbCommands.GetState(this, device.AdbSerial);
						TB(3000);
						break;
				}
			}

			return online;
		}

		/// <summary>
		/// Runs a state watcher for the serial and returns the result of BB. An empty serial
		/// returns false without starting one.
		/// </summary>
		private bool WatchState(AsyncTask task, AndroidDeviceInfo device, AdbState state)
		{
			bool result = false;
			string serial = device.AdbSerial;

			if (!string.IsNullOrEmpty(serial))
			{
				bool subscribed = false;
				stateTask = null;
				try
				{
					// A device marked Bootloader is watched through Fastboot and any other through
					// ADB. The ADB watcher is cast to ProcessTask, which throws if it is not one.
					if (device.Mode == DeviceMode.Bootloader)
					{
						stateTask = Fastboot.CreateStateWatcher(task, serial, null, null);
					}
					else
					{
						stateTask = (ProcessTask)AdbCommands.CreateStateWatcher(task, serial, null, null);
					}
					// Set before the handler is attached, so finally cleans up whenever a watcher
					// was created. The timer starts fresh for each watch.
					subscribed = true;
					stateTask.FQ += OnStateLineRead;
					stateTimer = Stopwatch.StartNew();
					result = task.BB(stateTask);
				}
				finally
				{
					// finally always detaches OnStateLineRead and stops the watcher when it
					// supports IStoppableTask, even if BB threw.
					if (subscribed && stateTask != null)
					{
						stateTask.FQ -= OnStateLineRead;
						IStoppableTask stoppable = stateTask as IStoppableTask;
						if (stoppable != null) { stoppable.Stop(true); }
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Handles each watcher output line. Every line is logged; only lines starting with table
		/// prefix 498 (ignoring case) are acted on, and the text after the prefix, trimmed, is
		/// parsed as the state.
		/// </summary>
		private void OnStateLineRead(object sender, AsyncTaskReadLineEventArgs e)
		{
			JKN.Log(string.Format(StringTable.Get(467), e.Result), MKN.Debug);

			string line = e.Result;
			if (string.IsNullOrEmpty(line)) { return; }
			if (!line.StartsWith(StringTable.Get(498), StringComparison.OrdinalIgnoreCase)) { return; }

			AndroidDeviceInfo device = Device;
			string stateText = line.Substring(StringTable.Get(498).Length).Trim();
			AdbState state = AdbCommands.GetState(stateText);

			// A new state text restarts the timer. The same text after more than 20 seconds
			// restarts it again and, for Offline or Unauthorized, tries to re-resolve the serial.
			// Example: Offline at 0 s and again at 21 s triggers a resolve; a repeat at 15 s does
			// not.
			if (stateText != lastState)
			{
				lastState = stateText;
				stateTimer = Stopwatch.StartNew();
			}
			else if (stateTimer.Elapsed.TotalSeconds > 20d)
			{
				lastState = stateText;
				stateTimer = Stopwatch.StartNew();

				if (state == AdbState.Offline || state == AdbState.Unauthorized)
				{
					UsbAdbConnection adbConnection = connection as UsbAdbConnection;
					if (adbConnection != null)
					{
						if (adbConnection.ResolveSerial(stateTask as AsyncTask))
						{
							// After a successful resolve, lastState is cleared so the next line
							// starts a new timing, and this line is not acted on.
							lastState = string.Empty;
							return;
						}
					}
				}
			}

			ConnectionDataCollector.Add(connection, ConnectionDataCollectorKeys.AdbState, state.ToString());

			switch (state)
			{
				// Device passes true to the watcher's YB. Bootloader and Recovery pass false only
				// in QueryOnly mode; otherwise they set the device mode and WrongMode and keep
				// watching.
				case AdbState.Device:
					((KMN)e.Task).YB(true);
					break;
				case AdbState.Bootloader:
					if (mode == OpenMode.QueryOnly)
					{
						((KMN)e.Task).YB(false);
					}
					else
					{
						device.Mode = DeviceMode.Bootloader;
						connection.SQ = ConnectionStatus.WrongMode;
					}
					break;
				case AdbState.Recovery:
					if (mode == OpenMode.QueryOnly)
					{
						((KMN)e.Task).YB(false);
					}
					else
					{
						device.Mode = DeviceMode.Recovery;
						connection.SQ = ConnectionStatus.WrongMode;
					}
					break;
				// SQ is set on every Unauthorized line, but the notice and YB(false) happen only
				// while XQ is not yet Unauthorized.
				case AdbState.Unauthorized:
					connection.SQ = ConnectionStatus.Unauthorized;
					if (connection.XQ != ConnectionNotification.Unauthorized)
					{
						SetStatus(StringTable.Get(394), StatusKind.khn, ConnectionNotification.Unauthorized);
						((KMN)e.Task).YB(false);
					}
					break;
				case AdbState.NoPermissions:
					JKN.Log(string.Format(StringTable.Get(511), e.Result), MKN.Debug);
					if (mode == OpenMode.QueryOnly)
					{
						((KMN)e.Task).YB(false);
					}
					else
					{
						connection.SQ = ConnectionStatus.NoPermissions;
						if (connection.XQ != ConnectionNotification.NoPermissions)
						{
							SetStatus(StringTable.Get(415), StatusKind.I, ConnectionNotification.NoPermissions);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Fills in name, OS version and model from ADB after the device comes online. Each query
		/// can fail on its own, and a failure leaves that value as it was.
		/// </summary>
		private void ReadDeviceProperties()
		{
			string name = null, version = null, model = null;
			AndroidDeviceInfo device = Device;
			UsbAndroidDevice usbDevice = device as UsbAndroidDevice;
			bool nameFixed = device.IsNameFixed;

			// The name is queried for non-USB connections, or when the name is not fixed and no
			// driver name exists. Example: a USB device with HasDriverName and no fixed name keeps
			// its name.
			if (connection.NQ != ConnectionKind.Usb || !nameFixed && (usbDevice == null || !usbDevice.HasDriverName))
			{
				if (AdbCommands.TryGetDeviceName(this, device.AdbSerial, ref name)) { device.Name = name; }
			}

			if (AdbCommands.TryGetOSVersion(this, device.AdbSerial, 20000, ref version))
			{
				try
				{
					// Only versions starting with a digit are parsed. An empty string makes
					// char.IsDigit throw, and a single number such as "9" makes new Version throw;
					// both are caught and logged as warnings.
					if (char.IsDigit(version, 0)) { device.OSVersion = new Version(version); }
				}
				catch (Exception exception)
				{
					JKN.LogWarning(StringTable.Get(552), exception);
				}
			}

			// Fallback when no version, or one with major 0, was found: the codename is compared
			// with table strings to set 5.0 or 5.1.
			if (device.OSVersion == null || device.OSVersion.Major == 0)
			{
				if (AdbCommands.TryGetCodename(this, device.AdbSerial, 20000, ref version))
				{
					try
					{
						// Table strings 593 and 598 map to 5.0 and 603 maps to 5.1. Any codename
						// that sorts after 593 by string.Compare also maps to 5.0.
						if (version == StringTable.Get(593) || version == StringTable.Get(598))
						{
							device.OSVersion = new Version(5, 0);
						}
						else if (version == StringTable.Get(603))
						{
							device.OSVersion = new Version(5, 1);
						}
						else if (string.Compare(version, StringTable.Get(593)) > 0)
						{
							device.OSVersion = new Version(5, 0);
						}
					}
					catch (Exception exception)
					{
						JKN.LogWarning(StringTable.Get(608), exception);
					}
				}
			}

			// The model is queried only when none is set, using the shell command at table offset
			// 598's neighbour 657 with a timeout argument of 20000.
			if (string.IsNullOrEmpty(device.Model))
			{
				if (AdbCommands.RunShell(this, device.AdbSerial, StringTable.Get(657), 20000, ref model)) { device.Model = model; }
			}
		}

		private AndroidDeviceInfo Device { get { return (AndroidDeviceInfo)connection.DB; } }

		/// <summary>
		/// Shows the status as a step of the task, of its kind, and notes the connection's notice.
		/// </summary>
		private void SetStatus(string text, StatusKind kind, ConnectionNotification notice)
		{
			WB(text, kind);
			connection.XQ = notice;
		}
	} // AdbStateTask

	/// <summary>
	/// Connection to a device reached over TCP. It has no USB probing and uses the host:port serial
	/// for every command.
	/// </summary>
	internal class WirelessAdbConnection : ConnectionBase, IConnection, IAdbConnection, IDisposable, IServiceProvider, IServiceContainer, IRemovableConnection, IConnectable, IRebootableConnection
	{
		private readonly ITaskTracker sessionTasks = new TaskTracker();

		public WirelessAdbConnection(AndroidDeviceInfo device) : base(device, ConnectionKind.Wireless)
		{
		}

		/// <summary>
		/// Always reports all four flags without asking the device, since there is no USB node to
		/// inspect.
		/// </summary>
		public override ConnectionState LL()
		{
			ConnectionState connectionState = ConnectionState.Authorized | ConnectionState.Present | ConnectionState.Opened | ConnectionState.Usable;
			return connectionState;
		}

		protected override bool QL(GJN parent, OpenMode mode, OpenOptions options)
		{
			AsyncTask task = (AsyncTask)parent;
			AndroidDeviceInfo device = Device;
			DeviceMode deviceMode = device.Mode;

			// Refuses Bootloader and Recovery with WrongMode, as the USB path does, but without
			// calling PB.
			if (deviceMode == DeviceMode.Bootloader || deviceMode == DeviceMode.Recovery)
			{
				base.SQ = ConnectionStatus.WrongMode;
				return false;
			}

			string error = null;
			// Sends the same connect format used by CreateConnect for this serial. Only when it
			// succeeds does AdbStateTask run.
			if (AdbCommands.RunCommand(task, string.Format(StringTable.Get(15), Device.AdbSerial), string.Empty, ref error))
			{
				AdbStateTask stateTask = new AdbStateTask(this, mode);
				return task.BB(stateTask);
			}

			return false;
		}

		/// <summary>
		/// Same reboot rules as UsbAdbConnection.VL, run against the network serial.
		/// </summary>
		protected override bool VL(GJN parent, RebootMode mode)
		{
			AsyncTask task = (AsyncTask)parent;
			if (OB(mode))
			{
				string command = string.Empty;

				switch (mode)
				{
					case RebootMode.Bootloader:
						command = StringTable.Get(173);
						break;
					case RebootMode.Recovery:
						command = StringTable.Get(186);
						break;
				}

				switch (Device.Mode)
				{
					case DeviceMode.Normal:
					case DeviceMode.Recovery:
						if (GW(mode))
						{
							if (mode == RebootMode.Download) { command = StringTable.Get(221); }
							return task.BB(AdbCommands.CreateCommandTask(command, Device.AdbSerial, null, null));
						}
						break;
					case DeviceMode.Sideload:
					case DeviceMode.Bootloader:
						if (GW(mode))
						{
							return string.IsNullOrEmpty(Fastboot.Run(task, command, Device.AdbSerial));
						}
						break;
				}
			}

			return false;
		}

		protected override bool OL(GJN parent, object state)
		{
			AsyncTask task = (AsyncTask)parent;
			EngineTask sessionTask = AdbCommands.CreateSessionTask(Device.AdbSerial, null, null);
			sessionTasks.Add(sessionTask);
			return task.BB(sessionTask);
		}

		public bool CreateForward(AsyncTask task, ref int localPort, int remotePort)
		{
			return AdbCommands.CreateForward(task, ref localPort, remotePort, Device.AdbSerial);
		}

		public bool RemoveForward(AsyncTask task, int localPort)
		{
			return AdbCommands.RemoveForward(task, localPort, Device.AdbSerial);
		}

		/// <summary>
		/// Removal only disconnects the address (table 358) and calls SW on success; base.PL is not
		/// called.
		/// </summary>
		protected override bool PL(GJN parent, RemoveReason reason)
		{
			AsyncTask task = (AsyncTask)parent;
			string error = null;
			bool disconnected = AdbCommands.RunCommand(task, string.Format(StringTable.Get(358), Device.AdbSerial), string.Empty, ref error);
			if (disconnected) { SW(); }
			return disconnected;
		}

		/// <summary>
		/// Always returns false, because the device already uses TCP.
		/// </summary>
		public bool EngineConnect(AsyncTask task, IPEndPoint tcpUsbForward)
		{
			return false;
		}

		/// <summary>
		/// Sends table command 387 to the serial and ignores its result. Only the following
		/// disconnect of the address decides success, and SW runs after it succeeds.
		/// </summary>
		public bool EngineDisconnect(AsyncTask task)
		{
			string error = null;
			AdbCommands.RunCommand(task, StringTable.Get(387), Device.AdbSerial, ref error);
			bool disconnected = AdbCommands.RunCommand(task, string.Format(StringTable.Get(358), Device.AdbSerial), string.Empty, ref error);
			if (disconnected) { SW(); }
			return disconnected;
		}

		public bool UsesAdb { get { return true; } }

		public string DeviceId { get { return Device.Id; } }

		public AndroidDeviceInfo Device { get { return (AndroidDeviceInfo)base.DB; } }
	} // WirelessAdbConnection

	/// <summary>
	/// Network connection built from a typed address and key; it uses no ADB serial resolution.
	/// </summary>
	internal class ManualConnection : ConnectionBase, IConnection, IAdbConnection, IDisposable, IServiceProvider, IServiceContainer, IRemovableConnection, IConnectable, IRebootableConnection
	{
		public ManualConnection(string address, string key, string name, string id) : base(CreateDevice(address, key, name, id), ConnectionKind.Network)
		{
		}

		/// <summary>
		/// Builds device info for a typed address. When DeviceRegistry.Find returns a known device,
		/// its manufacturer, key, model, name, product and vendor ids and IsUnknown are copied into
		/// a new info with the given id and address. The registry object is not changed. Either way
		/// IPAddress is set to the address.
		/// </summary>
		private static AndroidDeviceInfo CreateDevice(string address, string key, string name, string id)
		{
			AndroidDeviceInfo device = DeviceRegistry.Find(key, name);

			if (device == null)
			{
				device = new AndroidDeviceInfo(id, address, string.Empty, key, string.Empty, name, ConnectionType.Adb, string.Empty, string.Empty, false);
			}
			else
			{
				device = new AndroidDeviceInfo(id, address, device.Manufacturer, device.DeviceKey, device.Model, device.Name, ConnectionType.Adb, device.ProductId, device.VendorId, device.IsUnknown);
			}

			device.IPAddress = address;
			return device;
		}

		/// <summary>
		/// Reports success without creating any forward. RemoveForward below does the same.
		/// </summary>
		public bool CreateForward(AsyncTask task, ref int localPort, int remotePort)
		{
			return true;
		}

		public bool RemoveForward(AsyncTask task, int localPort)
		{
			return true;
		}

		public bool UsesAdb { get { return false; } }
	} // ManualConnection

	/// <summary>
	/// Looks up interned strings by byte offset in the unpacked resource data.
	/// </summary>
	internal class StringTable
	{
		internal static readonly byte[] data;

		static StringTable()
		{
			if (data == null)
			{
				// The resource name is stored Base64-encoded and turned back into UTF-8 text
				// before the lookup. If no resource has that name, the stream is null, decoding
				// throws, and the first use of StringTable fails with TypeInitializationException.
				string resourceName = "QW5kcm9pZENvbm5lY3Rpb24k";
				byte[] nameBytes = Convert.FromBase64String(resourceName);
				resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				data = ResourceDecoder.Decode(97L, stream);
			}
		}

		/// <summary>
		/// offset is a byte position of a length header, not an index into a list. Each header
		/// gives a length in bytes of UTF-16 text.
		/// </summary>
		internal static string Get(int offset)
		{
			int length = 0;

			// The top bits of the first header byte choose the header size. With the top bit
			// clear, a single byte holds a length of 0 to 127. With bits 10, two bytes hold 15
			// bits. With bits 11, four bytes hold 30 bits. Example: 0x81 0x04 gives (0x01 << 8) |
			// 0x04 = 260 bytes, which is 130 characters.
			if ((data[offset] & 0x80) == 0)
			{
				length = data[offset];
				offset++;
			}
			else if ((data[offset] & 0x40) == 0)
			{
				length = (data[offset] & 0x7F) << 8;
				length |= data[offset + 1];
				offset += 2;
			}
			else
			{
				length = (data[offset] & 0x3F) << 24;
				length |= data[offset + 1] << 16;
				length |= data[offset + 2] << 8;
				length |= data[offset + 3];
				offset += 4;
			}

			// A zero length returns string.Empty without reading any text.
			if (length < 1) { return string.Empty; }

			// Decoded as UTF-16 little-endian from just after the header. The result is interned,
			// so repeated lookups share one string instance.
			string value = Encoding.Unicode.GetString(data, offset, length);
			return string.Intern(value);
		}
	} // StringTable

	/// <summary>
	/// Unpacks a resource stream, decrypting and inflating it as its flag byte says, into a byte
	/// array.
	/// </summary>
	internal class ResourceDecoder
	{
		/// <summary>
		/// The lock guards the two static streams below, which every call reuses.
		/// </summary>
		private static readonly object sync = new object();
		private static readonly MemoryStream decrypted = new MemoryStream(0);
		private static readonly MemoryStream inflated = new MemoryStream(0);

		/// <summary>
		/// Returns the 8-byte public key token parsed from the assembly's full name. Returns null
		/// when the name has no token, when the token is "null", or when parsing fails.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0) { index = fullName.IndexOf("publickeytoken="); }
				if (index < 0) { return null; }

				// Skips the 15 characters of "PublicKeyToken=" and reads the 16 hex digits that
				// follow as a long.
				index += 15;
				if (fullName[index] == 'n' || fullName[index] == 'N') { return null; }

				string token = fullName.Substring(index, 16);
				long value = long.Parse(token, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(value);
				// BitConverter returns the bytes in machine order; reversing them gives the
				// token's written byte order on little-endian hosts.
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] DecodeLocked(Stream input)
		{
			lock (sync)
			{
				return DecodeCore(97L, input);
			}
		}

		/// <summary>
		/// Normally decodes under the lock. Only when HostProtectionException is thrown does it run
		/// the decoder again without the lock.
		/// </summary>
		internal static byte[] Decode(long tag, Stream input)
		{
			try
			{
				return DecodeLocked(input);
			}
			catch (HostProtectionException)
			{
				return DecodeCore(97L, input);
			}
		}

		/// <summary>
		/// Layout: three skipped bytes, a flag byte, then, if encrypted, an 8-byte IV, an 8-byte
		/// key and the DES data; the payload may also be deflate-compressed. With neither flag set,
		/// the bytes after the flag byte are returned as they are.
		/// </summary>
		internal static byte[] DecodeCore(long tag, Stream input)
		{
			Stream source = input;
			MemoryStream output = null;

			for (int i = 1; i < 4; i++) { input.ReadByte(); }

			// The flag byte is stored inverted. Example: 0xF5 becomes 0xFF0A after ~ and the
			// ushort cast, so bits 2 (decrypt) and 8 (inflate) are both set.
			ushort flags = (ushort)input.ReadByte();
			flags = (ushort)~flags;

			if ((flags & 2) != 0)
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				input.Read(iv, 0, 8);
				des.IV = iv;

				byte[] key = new byte[8];
				input.Read(key, 0, 8);

				bool keyIsEmpty = true;
				foreach (byte b in key)
				{
					if (b != 0)
					{
						keyIsEmpty = false;
						break;
					}
				}
				// If all eight stored key bytes are zero, the key comes from the assembly's public
				// key token instead.
				if (keyIsEmpty) { key = GetPublicKeyToken(Assembly.GetExecutingAssembly()); }
				des.Key = key;

				// The shared stream is rewound, not cleared, so each call overwrites it from the
				// start.
				decrypted.Position = 0L;
				ICryptoTransform decryptor = des.CreateDecryptor();
				int blockSize = decryptor.InputBlockSize;
				byte[] outputBlock = new byte[decryptor.OutputBlockSize];
				byte[] inputBlock = new byte[decryptor.InputBlockSize];
				int position = (int)input.Position;

				// Whole blocks go through TransformBlock while more than one block remains. The
				// rest, at most one block, goes through TransformFinalBlock.
				while (position + blockSize < input.Length)
				{
					input.Read(inputBlock, 0, blockSize);
					int written = decryptor.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
					decrypted.Write(outputBlock, 0, written);
					position += blockSize;
				}

				input.Read(inputBlock, 0, (int)(input.Length - position));
				byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
				decrypted.Write(finalBlock, 0, finalBlock.Length);

				source = decrypted;
				source.Position = 0L;
				output = decrypted;
			}

			// Inflates either the decrypted bytes or, when nothing was decrypted, the input stream
			// from its current position.
			if ((flags & 8) != 0)
			{
				inflated.Position = 0L;
				DeflateStream deflate = new DeflateStream(source, CompressionMode.Decompress);
				int bufferSize = 1000;
				byte[] buffer = new byte[bufferSize];
				int read;
				do
				{
					// The loop continues only while a read fills the whole 1000-byte buffer, and
					// stops after the first shorter read.
					read = deflate.Read(buffer, 0, bufferSize);
					if (read > 0) { inflated.Write(buffer, 0, read); }
				}
				while (read >= bufferSize);
				output = inflated;
			}

			if (output != null) { return output.ToArray(); }

			// Plain case: returns the remaining bytes of the input after the four header bytes.
			byte[] raw = new byte[input.Length - input.Position];
			input.Read(raw, 0, raw.Length);
			return raw;
		}
	} // ResourceDecoder

	/// <summary>
	/// Contract shared by the USB, wireless and manual connections: whether ADB is used, and
	/// creating or removing port forwards.
	/// </summary>
	public interface IAdbConnection : IConnection, IDisposable, IServiceProvider, IServiceContainer, IRemovableConnection, IConnectable, IRebootableConnection
	{
		bool UsesAdb { get; }
		bool CreateForward(AsyncTask task, ref int localPort, int remotePort);
		bool RemoveForward(AsyncTask task, int localPort);
	} // IAdbConnection
}
