namespace ZALRELIN.Device.Android
{
	using A;
	using System;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using ZALRELIN.Device.Android.Protocols.Packets;

	/// <summary>
	/// A channel of the helper app's connection, written from its one user, the device file stream
	/// SyncStream (Protocols/AsyncTask): the command channel (Connection.Channel), which is the
	/// connection's own socket, and the data channels (Connection.DataChannel), each a port of the
	/// computer that the phone connects back to for one file (the stream sends the phone its Port),
	/// or over adb a client (QualifiedTcpClient) on the port forwarded to the phone's bound data port.
	/// Queries go over the connection whichever channel sends them (Send = Connection.Query). The
	/// other version's stream (DeviceFileStream) opens the same kind of listening context, passes
	/// its handle as the port and, once the phone has accepted the request, connects it with
	/// mConnect(2, 1000) where SyncStream calls WaitForData(2, 1000): here the number of waits and
	/// the milliseconds of each for the phone's connection.
	/// </summary>
	internal class SocketChannel : IDisposable
	{
		private readonly Connection connection;
		private readonly bool command;
		private readonly QualifiedTcpClient forwarded;
		private readonly int phonePort;
		private readonly object sync = new object();
		private TcpListener listener;
		private TcpClient client;
		private Stream stream;
		private bool closed;

		/// <summary>The command channel: the connection's own socket, which the connection keeps.</summary>
		internal SocketChannel(Connection connection)
		{
			this.connection = connection;
			command = true;
		}

		/// <summary>
		/// A data channel, listening on a free port of the address the connection's socket uses on
		/// this side (the address the phone already reaches), or of the loopback address while the
		/// connection is down.
		/// </summary>
		internal SocketChannel(Connection connection, IPAddress address)
		{
			this.connection = connection;
			listener = new TcpListener(address, 0);
			listener.Start();
		}

		/// <summary>
		/// A data channel over adb (DeviceConnectionManager.ForwardedDataChannel): the phone streams on
		/// its bound data port (the Port it is sent), which the client reaches through adb's forward.
		/// </summary>
		internal SocketChannel(Connection connection, QualifiedTcpClient forwarded, int phonePort)
		{
			this.connection = connection;
			this.forwarded = forwarded;
			this.phonePort = phonePort;
		}

		/// <summary>The port the phone connects to (for the command channel, the connection's port; over adb, the phone's data port).</summary>
		public int Port
		{
			get
			{
				if (command)
				{
					return connection.PortNumber;
				}
				if (forwarded != null)
				{
					return phonePort;
				}
				TcpListener current = listener;
				if (current != null)
				{
					return ((IPEndPoint)current.LocalEndpoint).Port;
				}
				TcpClient accepted = client;
				return accepted != null ? ((IPEndPoint)accepted.Client.LocalEndPoint).Port : 0;
			}
		}

		/// <summary>True while the channel can carry data: the connection is up, or the data channel is not shut.</summary>
		public bool IsOpen
		{
			get
			{
				if (command)
				{
					return connection.Active;
				}
				if (closed)
				{
					return false;
				}
				TcpClient accepted = client;
				return accepted == null || accepted.Connected;
			}
		}

		/// <summary>Over adb, the client that the connection's manager keeps for this channel (else null).</summary>
		internal QualifiedTcpClient Forwarded
		{
			get { return forwarded; }
		}

		/// <summary>The socket the data goes over (null while the phone has not connected).</summary>
		public TcpClient Client
		{
			get { return command ? connection.Socket : client; }
		}

		/// <summary>The data stream (null while the phone has not connected).</summary>
		public Stream Stream
		{
			get
			{
				if (command)
				{
					TcpClient socket = connection.Socket;
					return socket != null ? socket.GetStream() : null;
				}
				return stream;
			}
		}

		/// <summary>
		/// Waits for the phone to connect, as long as the connection waits for a reply
		/// (MaxTimeoutIQSpecified); true once it has.
		/// </summary>
		public bool WaitForConnection()
		{
			return WaitForData(1, connection.MaxTimeoutIQSpecified);
		}

		/// <summary>Waits for the phone to connect (over adb, connects to it): up to the given number of waits of the given milliseconds.</summary>
		public bool WaitForData(int attempts, int timeout)
		{
			if (command)
			{
				return connection.Active;
			}
			for (int attempt = 0; attempt < attempts; attempt++)
			{
				if (Accept(timeout))
				{
					return true;
				}
			}
			return client != null;
		}

		private bool Accept(int timeout)
		{
			lock (sync)
			{
				if (client != null)
				{
					return true;
				}
				if (forwarded != null)
				{
					// Over adb this side connects: one attempt a wait, as the other version's mConnect.
					if (closed || !forwarded.Connect(1, timeout))
					{
						return false;
					}
					client = forwarded.TcpClient;
					stream = forwarded.TcpStream;
					return true;
				}
				TcpListener current = listener;
				if (closed || current == null)
				{
					return false;
				}
				try
				{
					if (!current.Server.Poll(timeout < 0 ? -1 : timeout * 1000, SelectMode.SelectRead))
					{
						return false;
					}
					client = current.AcceptTcpClient();
					stream = client.GetStream();
					// One phone connection a channel: the port is given up once it has come.
					listener = null;
					current.Stop();
					return true;
				}
				catch (SocketException)
				{
					return false;
				}
				catch (ObjectDisposedException)
				{
					return false;
				}
			}
		}

		public IQuerySyncResult Send(IQPacket packet, IQResponseEventHandler response, SyncCompletedHandler completed, object state)
		{
			return connection.Query(packet, response, completed, state);
		}

		public IQuerySyncResult Send(IQPacketType type, IQQuery query, IQResponseEventHandler response, SyncCompletedHandler completed, object state)
		{
			return connection.Query(type, query, response, completed, state);
		}

		/// <summary>Ends the data channel's traffic both ways; the command channel is the connection's to end.</summary>
		public void Shutdown()
		{
			if (command)
			{
				return;
			}
			lock (sync)
			{
				closed = true;
				TcpClient accepted = client;
				if (accepted != null)
				{
					try
					{
						accepted.Client.Shutdown(SocketShutdown.Both);
					}
					catch (SocketException)
					{
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
		}

		public void Dispose()
		{
			if (command)
			{
				return;
			}
			lock (sync)
			{
				closed = true;
				if (listener != null)
				{
					listener.Stop();
					listener = null;
				}
				if (client != null)
				{
					client.Close();
				}
			}
		}
	}
}
