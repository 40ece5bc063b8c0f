using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace ZALRELIN.Device.Android
{
	/// <summary>What a line of the connection's echo holds: text written to the phone, or a reason or reply.</summary>
	public enum ETEchoKind
	{
		EchoPlain,
		EchoReason
	}

	/// <summary>
	/// The socket base of the helper app's connection (Connection) and of the plain TCP clients
	/// opened on its forwarded ports (A.QualifiedTcpClient, whose version names it ConnectionState):
	/// where to connect (an end point, or a host name and port), the synchronous mode flag, the
	/// packet ids, the echo of what goes in and out, and the connection's events.
	/// </summary>
	internal abstract class ConnectionBase : IDisposable
	{
		protected IPEndPoint _ipEndPoint;
		protected string _hostName;
		protected int _port;
		private int _sequenceNumber;
		private volatile bool _drainAndClose;
		private bool _disposed;

		~ConnectionBase()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				_disposed = true;
				DisposingCompleted(disposing);
			}
		}

		protected virtual void DisposingCompleted(bool disposing)
		{
		}

		/// <summary>Opens the socket and its reader and writer (Connection); true when it is connected.</summary>
		public virtual bool StartSynchronous()
		{
			return false;
		}

		public virtual int SendTimeout { get; set; }

		/// <summary>
		/// Opens again with the wait the phone asked for (its iq element's wait attribute) as the
		/// send timeout.
		/// </summary>
		public bool StartSynchronous(int wait)
		{
			SendTimeout = wait;
			return StartSynchronous();
		}

		/// <summary>The next packet id: the ids count up from SequenceNumber.</summary>
		public string GetSequenceNumber()
		{
			return Interlocked.Increment(ref _sequenceNumber).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public void AddText(string text, ETEchoKind kind)
		{
			Trace.WriteLine((kind == ETEchoKind.EchoPlain ? "> " : "< ") + text);
		}

		protected void Debug(string text)
		{
			AddText(text, ETEchoKind.EchoReason);
		}

		protected void Error(string text)
		{
			AddText(text, ETEchoKind.EchoReason);
		}

		protected void TriggerError(ErrorEventArgs e)
		{
			AddText(e.GetException().Message, ETEchoKind.EchoReason);
			ErrorEventHandler handler = ErrorOccurred;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void TriggerReceived(EventArgs e)
		{
			EventHandler handler = Received;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected void TriggerClosed(EventArgs e)
		{
			EventHandler handler = Closed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>The link is gone for good (a final close).</summary>
		protected virtual void ConnectionClosed(EventArgs e)
		{
			EventHandler handler = Disconnected;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public IPEndPoint RemoteEndPoint
		{
			get { return _ipEndPoint; }
			set { _ipEndPoint = value; }
		}

		public string Hostname
		{
			get { return _hostName; }
			set { _hostName = value; }
		}

		public int PortNumber
		{
			get { return _port; }
			set { _port = value; }
		}

		/// <summary>True while the phone has accepted the synchronous mode.</summary>
		public bool DrainAndClose
		{
			get { return _drainAndClose; }
			set { _drainAndClose = value; }
		}

		public int SequenceNumber
		{
			get { return _sequenceNumber; }
			set { _sequenceNumber = value; }
		}

		public ISynchronizeInvoke SynchronizingObject { get; set; }

		public event EventHandler Received;

		public event EventHandler Closed;

		public event EventHandler Disconnected;

		public event ErrorEventHandler ErrorOccurred;
	}
}
