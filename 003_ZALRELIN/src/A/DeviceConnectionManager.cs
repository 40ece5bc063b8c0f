using UR = ZALRELIN.Device.Android.Connection;
using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
using TB = AndroidConnection.IAdbConnection;
using BW = ZALRELIN.Device.Connection.AdbCommands;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// Manages the device connection, its forwarded ports and the TCP clients opened on it.
	/// </summary>
	internal class DeviceConnectionManager : IDisposable
	{
		#region Members

		private TB _portForwarder;
		private UR _connection;
		private int _localPort;
		private int _remotePort;
		private int _localDataPort;
		private string _serialNumber;
		private int _remoteDataPort;
		private List<QualifiedTcpClient> _clients;
		private int _remoteMediaPort;
		private int _localMediaPort;
		private int _remoteStreamPort;
		private int _localStreamPort;
		internal bool BindOption;

		#endregion


		#region .ctor

		/// <summary>
		/// The helper app's connection over this device's adb connection, on the current profile's
		/// port; its opening, closing and loss are reported to the handlers below. Its data channels
		/// take the adb route (ForwardedDataChannel).
		/// </summary>
		public DeviceConnectionManager(TB portForwarder)
		{
			_portForwarder = portForwarder;
			_remotePort = ConnectorConstants.Port;
			_clients = new List<QualifiedTcpClient>();
			_connection = new UR();
			_connection._manager = this;
			_connection.Received += new EventHandler(this.OnConnectionOpened);
			_connection.Closed += new EventHandler(this.OnConnectionClosed);
			_connection.Disconnected += new EventHandler(this.OnConnectionLost);
		}

		#endregion


		#region IDisposable implementation

		~DeviceConnectionManager()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Releases the connection and removes the forwarded ports.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the connection and removes the forwarded ports.
		/// </summary>
		/// <param name="disposing">A value indicating whether the object is disposing.</param>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.CloseClients();
				_connection.Dispose();
			}

			// Forwarding removal also runs from the finalizer, because it releases adb forwards
			// rather than managed objects.
			if (_portForwarder.UsesAdb)
			{
				try
				{
					if (_localPort != 0)
					{
						BW.RemoveForward(null, _localPort, _serialNumber);
					}
					if (_localDataPort != 0)
					{
						BW.RemoveForward(null, _localDataPort, _serialNumber);
					}
					if (_remoteMediaPort != 0)
					{
						// The check uses the remote media port while the removal uses the local
						// one; both are set together in BindMediaPort.
						bool removed = BW.RemoveForward(null, _localMediaPort, _serialNumber);
					}
					if (_localStreamPort != 0)
					{
						BW.RemoveForward(null, _localStreamPort, _serialNumber);
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (System.IO.IOException)
				{
				}
				catch (Exception ex)
				{
					Trace.WriteLine(string.Concat("Failed to remove the port forwarding: ", ex.Message));
				}
			}
		}

		#endregion


		#region Private methods

		/// <summary>
		/// Forwards the local port and opens the connection.
		/// </summary>
		private bool Connect(GJN owner, string host, GUQ mode, string serialNumber)
		{
			bool connected = true;
			// The port is forwarded and the connection opened only when one of the two states is
			// off; otherwise it counts as connected.
			if (!this.Connection.DrainAndClose || !_connection.Active)
			{
				_serialNumber = serialNumber;
				// A local port is picked once and reused on later connects.
				if (_localPort == 0)
				{
					if (!_portForwarder.UsesAdb && ConfigurationFile.Default.Paths.DaemonDownloadOK)
					{
						_localPort = ConnectorProfile.Connector.Port;
					}
					else
					{
						_localPort = ConnectorConstants.Port;
					}
				}

				bool forwarded = _portForwarder.CreateForward((YMN)owner, ref _localPort, _remotePort);
				if (forwarded)
				{
					this.Connection._uid = serialNumber;
					this.Connection.Hostname = host;
					this.Connection.PortNumber = _localPort;
					this.Connection.BeginSynchronous(mode, 0);
					// Waits up to 20 seconds for the connection.
					connected = _connection.WaitResponse(20000);
				}
			}

			if (!connected)
			{
				this.Connection.Close();
			}
			return connected;
		}

		/// <summary>
		/// Forwards the stream port.
		/// </summary>
		private bool ForwardStreamPort(UR connection, int localPort, int remotePort)
		{
			// Forwarding only happens when the remote port changes; calling again with the same
			// port is a no-op.
			if (_remoteStreamPort != remotePort)
			{
				_remoteStreamPort = remotePort;
				if (_portForwarder.UsesAdb)
				{
					bool forwarded = BW.CreateForward(null, ref localPort, _remoteStreamPort, _serialNumber);
				}
				_localStreamPort = localPort;
			}
			return _remoteStreamPort != 0;
		}

		/// <summary>
		/// Binds the media port on the device, then forwards it.
		/// </summary>
		private bool BindMediaPort(UR connection, int localPort, int remotePort)
		{
			if (_remoteMediaPort != remotePort)
			{
				_remoteMediaPort = 0;
				// The bind handler may set _remoteMediaPort to a port the device assigned; the
				// requested port is used only when it does not.
				DM task = FileRequests.BindMmsPort(connection, remotePort, BindOption, new IQResponseEventHandler(this.OnMediaPortBound));
				if (((XJN)task).VB(30000))
				{
					if (_remoteMediaPort == 0)
					{
						_remoteMediaPort = remotePort;
					}
					if (_portForwarder.UsesAdb)
					{
						BW.CreateForward(null, ref localPort, _remoteMediaPort, _serialNumber);
					}
					_localMediaPort = localPort;
				}
			}
			return _remoteMediaPort != 0;
		}

		/// <summary>
		/// Binds the data port on the device, then forwards it.
		/// </summary>
		private bool BindDataPort(UR connection, int localPort, int remotePort)
		{
			if (_remoteDataPort != remotePort)
			{
				// Any previously bound data port is released first, so the device never holds two.
				if (_remoteDataPort != 0)
				{
					this.ReleaseDataPort(connection);
				}
				_remoteDataPort = 0;
				DM task = FileRequests.BindPort(connection, remotePort, BindOption, new IQResponseEventHandler(this.OnDataPortBound));
				if (((XJN)task).VB(30000))
				{
					if (_remoteDataPort == 0)
					{
						_remoteDataPort = remotePort;
					}
					if (_portForwarder.UsesAdb)
					{
						BW.CreateForward(null, ref localPort, _remoteDataPort, _serialNumber);
						_localDataPort = localPort;
					}
					else
					{
						// Without forwarding, the device port is used directly as the local port.
						_localDataPort = _remoteDataPort;
					}
				}
			}
			return _remoteDataPort != 0;
		}

		/// <summary>
		/// Releases the data port on the device and removes its forwarding.
		/// </summary>
		private bool ReleaseDataPort(UR connection)
		{
			bool released = false;
			if (_remoteDataPort != 0)
			{
				if (connection.Active)
				{
					XJN task = FileRequests.UnbindPort(connection, _remoteDataPort, BindOption, null);
					// A release that does not finish within 20 seconds is aborted.
					if (!task.VB(20000))
					{
						task.DL();
					}
					if (_portForwarder.UsesAdb)
					{
						bool removed = BW.RemoveForward(null, _localDataPort, _serialNumber);
					}
					_remoteDataPort = 0;
					released = true;
				}
			}
			// The port is forgotten even when the connection was down and no release was sent.
			_remoteDataPort = 0;
			return released;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// The battery notice the hub hands on (FV.GW and its battery-changed handler). No file shows
		/// what the connection manager does with it, so it fails plainly.
		/// </summary>
		public void Z()
		{
			throw new NotSupportedException("The battery notice of the connection manager is not known.");
		}

		/// <summary>
		/// Starts the connection.
		/// </summary>
		public void Start()
		{
			_connection.StartSynchronous();
		}

		/// <summary>
		/// Connects to the specified host.
		/// </summary>
		public bool Connect(GJN owner, string host)
		{
			return this.Connect(owner, host, GUQ.Wireless, null);
		}

		/// <summary>
		/// Connects to the device with the specified serial number.
		/// </summary>
		public bool ConnectToDevice(GJN owner, string serialNumber)
		{
			return this.Connect(owner, System.Net.IPAddress.Loopback.ToString(), (GUQ)1, serialNumber);
		}

		/// <summary>
		/// Closes the clients and the connection.
		/// </summary>
		public void Disconnect()
		{
			this.CloseClients();
			if (_connection.DrainAndClose)
			{
				_connection.EndSynchronous();
			}
			else
			{
				_connection.Close();
			}
		}

		/// <summary>
		/// Closes all opened TCP clients.
		/// </summary>
		public void CloseClients()
		{
			// The list is copied first because Disconnect may call RemoveClient and change it
			// during the loop.
			QualifiedTcpClient[] clients = _clients.ToArray();
			foreach (QualifiedTcpClient client in clients)
			{
				client.Disconnect();
			}
			_clients.Clear();
		}

		/// <summary>
		/// Over adb the phone cannot reach this computer, so a file's data channel is a client on the
		/// port forwarded to the phone's data port, bound when none is (asked at a port free here, as
		/// the helper app's port is forwarded to the same number); the client is kept until removed
		/// or closed. Null without adb: the phone connects to this computer.
		/// </summary>
		public ZALRELIN.Device.Android.SocketChannel ForwardedDataChannel()
		{
			if (!_portForwarder.UsesAdb)
			{
				return null;
			}
			if (_remoteDataPort == 0)
			{
				System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				free.Start();
				int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				this.BindDataPort(_connection, port, port);
			}
			QualifiedTcpClient client = new QualifiedTcpClient();
			client.Hostname = ConnectorConstants.LocalHost;
			client.PortNumber = _localDataPort;
			_clients.Add(client);
			return new ZALRELIN.Device.Android.SocketChannel(_connection, client, _remoteDataPort);
		}

		/// <summary>
		/// Removes the specified client.
		/// </summary>
		public void RemoveClient(QualifiedTcpClient client)
		{
			bool removed = _clients.Remove(client);
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the device connection.
		/// </summary>
		public UR Connection
		{
			get { return _connection; }
		}

		/// <summary>
		/// Gets the forwarded local port.
		/// </summary>
		public int LocalPort
		{
			get { return _localPort; }
		}

		/// <summary>
		/// Gets the connection mode of the port forwarder.
		/// </summary>
		public GUQ Mode
		{
			get { return ((RUQ)_portForwarder).NQ; }
		}

		#endregion


		#region Events handlers

		private void OnDataPortBound(object sender, IQResponseEventArgs e)
		{
			if (e.State == IQResponseType.response)
			{
				BindPortResponse response = e.GetResponse<BindPortResponse>();
				int port = response.port;
				// A zero port in the response leaves the requested port to be used by
				// BindDataPort.
				if (port != 0)
				{
					_remoteDataPort = port;
				}
			}
		}

		private void OnMediaPortBound(object sender, IQResponseEventArgs e)
		{
			if (e.State == IQResponseType.response)
			{
				BindPortResponse response = e.GetResponse<BindPortResponse>();
				int port = response.port;
				if (port != 0)
				{
					_remoteMediaPort = port;
				}
			}
		}

		private void OnPortReleased(object sender, int port)
		{
			if (_portForwarder.UsesAdb)
			{
				bool removed = BW.RemoveForward(null, port, _serialNumber);
			}
		}

		private void OnConnectionOpened(object sender, EventArgs e)
		{
			Trace.WriteLine("Device connection opened.");
		}

		private void OnConnectionClosed(object sender, EventArgs e)
		{
			Trace.WriteLine("Device connection closed.");
		}

		private void OnConnectionLost(object sender, EventArgs e)
		{
			// A lost connection forgets the data port so the next bind starts over.
			bool released = this.ReleaseDataPort(_connection);
		}

		#endregion
	}
}
