using System;
using System.IO;
using System.Net.Sockets;
using System.Diagnostics;

using DORLAVIO.Localization;
using ZALRELIN.Device.Android;

namespace A
{
	/// <summary>
	/// Wraps a <see cref="TcpClient"/> connection.
	/// </summary>
	internal class QualifiedTcpClient : ConnectionBase, IDisposable
	{
		#region .ctor

		/// <summary>
		/// Initialize the <see cref="QualifiedTcpClient"/>.
		/// </summary>
		public QualifiedTcpClient()
		{
		}

		#endregion


		#region IDispose implementations

		/// <summary>
		/// Overides the DisposingCompleted method.
		/// </summary>
		/// <param name="disposing">A value indicating whether the object is disposing.</param>
		protected override void DisposingCompleted(bool disposing)
		{
			// Disconnect runs only on explicit disposal, so a finalizer never touches the socket,
			// which may already have been collected.
			if (disposing)
			{
				this.Disconnect();
			}

			base.DisposingCompleted(disposing);
		}

		#endregion


		#region Members

		// TCP client class
		private TcpClient _tcpClient;
		private Stream _tcpStream;

		#endregion


		#region Public methods

		/// <summary>
		/// Initiates a TCP connection.
		/// </summary>
		/// <returns>A value indicating whether the connection has succeed.</returns>
		public bool Connect()
		{
			// An existing live connection is kept; calling again never opens a second socket.
			if (!this.Connected)
			{
				// TCP
				TcpClient tcpClient = new TcpClient();
				try
				{
					// When both an endpoint and a host with a port are set, the host connect runs
					// second, and its failure lands in the same catch.
					if (_ipEndPoint != null)
					{
						tcpClient.Connect(_ipEndPoint);
					}
					if (!string.IsNullOrEmpty(_hostName) && _port != 0)
					{
						tcpClient.Connect(_hostName, _port);
					}
				}
				catch (Exception ex)
				{
					// Connection refused
					ExceptionHelper.Trace(ExceptionLevel.Debug, "An error occurred while initiating the TCP connection.", ex);
				}

				// Check
				if (tcpClient.Connected)
				{
					// 64 KB buffers with Nagle disabled, so small protocol packets go out without
					// batching delay.
					tcpClient.ReceiveBufferSize = 64 * 1024;
					tcpClient.SendBufferSize = 64 * 1024;
					tcpClient.NoDelay = true;

					_tcpClient = tcpClient;
					_tcpStream = tcpClient.GetStream();


					Debug(StrRes.ConnectionSuccess);
				}
				else
				{
					Error(StrRes.ConnectionRefusedErrorMessage);
				}
			}

			// Reports the stored client, so it is false after a failed attempt even when an
			// earlier connection had been cleared.
			return _tcpClient != null && _tcpClient.Connected;
		}

		/// <summary>
		/// Initiates a TCP connection, with several attempts.
		/// </summary>
		/// <param name="attemptsCount">The number of connection attempts.</param>
		/// <param name="attemptInterval">The interval between attempts.</param>
		/// <returns>A value indicating whether the connection has succeed.</returns>
		public bool Connect(int attemptsCount, int attemptInterval)
		{
			// With attemptsCount 0 or less no attempt is made and the result is the current state;
			// the sleep also follows the last failed attempt.
			for (int i = 0; i < attemptsCount; i++)
			{
				if (this.Connect())
				{
					return true;
				}
				System.Threading.Thread.Sleep(attemptInterval);
			}
			return this.Connected;
		}

		/// <summary>
		/// Closes the TCP connection.
		/// </summary>
		public void Disconnect()
		{
			TcpClient tcpClient = _tcpClient;
			if (tcpClient != null)
			{
				// The field is cleared before closing, so a second Disconnect call finds nothing
				// to close.
				_tcpClient = null;

				if (tcpClient.Connected)
				{
					try
					{
						// Close(1000) lingers up to one second so pending data can be sent before
						// the socket is released.
						tcpClient.Client.Close(1000);
					}
					catch (Exception ex)
					{
						this.Error(ex.Message);
					}
					tcpClient.Close();

					// The stream is dropped only when the client was still connected; otherwise
					// the old reference stays readable.
					_tcpStream = null;
				}

				Debug(StrRes.ConnectionClosed);
			}
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets a value indicating whether the client is connected.
		/// </summary>
		public bool Connected
		{
			get { return _tcpClient != null && _tcpClient.Connected; }
		}

		/// <summary>
		/// Gets the TCP client.
		/// </summary>
		public TcpClient TcpClient
		{
			get { return _tcpClient; }
		}

		/// <summary>
		/// Gets a stream used for TCP communications.
		/// </summary>
		public Stream TcpStream
		{
			get { return _tcpStream; }
		}

		#endregion
	}
}
