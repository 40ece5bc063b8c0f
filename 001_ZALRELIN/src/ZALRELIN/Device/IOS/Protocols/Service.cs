/*
 * Wraps one named lockdown service on a device. Start opens a temporary Session from the device
 * id, asks it to start the service and keeps the returned AppleSocket; the Send and Receive
 * helpers then forward plist, raw byte and uint packets to that socket. Start failures are logged,
 * an escrow failure also invalidates the device's escrow bag, and the public path raises
 * ServiceStartException. Started is true only while the flag is set and the socket is still
 * connected, and Stop or Dispose closes the socket.
 */
using A;
using System;
using System.IO;
using ZALRELIN.Serialization;
using ZALRELIN.Common;

namespace ZALRELIN.Device.IOS.Protocols
{
	public class Service : IDisposable
	{
		/// <summary>
		/// 手机Id
		/// </summary>
		protected readonly AMDeviceId id;
		/// <summary>
		/// socket连接
		/// </summary>
		private AppleSocket socket;

		/// <summary>
		/// 服务名称
		/// </summary>
		private string serviceName;
		/// <summary>
		/// 服务是否已经启动
		/// </summary>
		private bool started = false;
		/// <summary>
		/// Copied onto the socket only when the service starts; changing WriteLog afterwards does
		/// not reach a socket that is already open.
		/// </summary>
		private bool writeLog = false;


		public Service(AMDevice device, string name) : this(device.Id, name)
		{

		}
		public Service(AMDeviceId id, string name)
		{
			this.id = id;
			serviceName = name;
		}

		~Service()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Only the explicit Dispose path stops the service; the finalizer passes false and leaves
		/// the socket alone.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Stop();
				this.socket = null;
			}
		}

		/// <summary>
		/// When a start is attempted it either returns true or throws, because throwException is
		/// true; if the service is already started or id is null, it returns the raw flag instead.
		/// </summary>
		protected virtual bool Start(Session session, bool sendEscrowBag)
		{
			if (!Started && id != null)
			{
				return InternalStart(session, sendEscrowBag, true) == LockdownErrorCode.Success;
			}
			return started;
		}
		private LockdownErrorCode InternalStart(Session session, bool sendEscrowBag, bool throwException)
		{
			LockdownErrorCode errorCode = LockdownErrorCode.Undefined;
			if (id != null)
			{
				// The session fills this.socket through the out parameter, so the field is
				// replaced even when the call fails.
				errorCode = session.StartService(this.serviceName, sendEscrowBag, out this.socket);
				if (this.socket != null)
				{
					this.socket.WriteLog = this.writeLog;
				}

				if (errorCode != LockdownErrorCode.Success)
				{
					// Only an escrow failure invalidates the escrow bag; other codes are just
					// logged and optionally thrown.
					if (errorCode == LockdownErrorCode.EscrowFailure)
					{
						this.id.InvalidEscrowBag();
					}

					string message = string.Format(LanguageUI.LoadString(42587), this.serviceName, LockdownClient.StringFromErrorCode(errorCode));
					JKN.I(message, MKN.Error);
					if (throwException)
					{
						throw new ServiceStartException(message, serviceName, (int)errorCode);
					}
				}
			}
			return errorCode;
		}

		protected virtual void OnStarted()
		{
		}

		protected virtual void OnStoped()
		{
		}

		/// <summary>
		/// Opens and disposes its own Session. With throwException false, any exception is logged
		/// and reported as InvalidPairRecord, and a null id yields DeviceDisconnected. It neither
		/// sets the started flag nor calls OnStarted.
		/// </summary>
		internal LockdownErrorCode InternalStart(bool sendEscrowBag, bool throwException)
		{
			LockdownErrorCode errorCode = LockdownErrorCode.Undefined;
			if (id != null)
			{
				try
				{
					using (Session session = id.NewSession)
					{
						errorCode = this.InternalStart(session, sendEscrowBag, throwException);
					}
				}
				catch (Exception ex)
				{
					if (throwException)
					{
						throw;
					}
					else
					{
						JKN.I(ex);
						errorCode = LockdownErrorCode.InvalidPairRecord;
					}
				}
			}
			else
			{
				errorCode = LockdownErrorCode.DeviceDisconnected;
			}
			return errorCode;
		}

		/// <summary>
		/// Goes through the virtual Start(session, false), so subclasses can change how the session
		/// starts the service; OnStarted runs only on success.
		/// </summary>
		private bool InternalStart()
		{
			using (Session session = id.NewSession)
			{
				started = Start(session, false);
			}
			if (started)
			{
				OnStarted();
			}
			return started;
		}

		/// <summary>
		/// 启动服务
		/// </summary>
		public bool Start()
		{
			// Started also checks the socket connection, so a service whose socket dropped is
			// started again even if the flag is still set.
			if (!Started && id != null)
			{
				InternalStart();
			}

			return started;
		}

		/// <summary>
		/// 停止服务
		/// </summary>
		public virtual void Stop()
		{
			// OnStoped runs before the socket closes and only when the flag is set; the field is
			// read once so the null check and Close act on the same object.
			if (started)
			{
				OnStoped();
			}
			AppleSocket s = socket;
			if (s != null)
			{
				s.Close();
			}
			this.started = false;
		}

		public bool Send(uint value)
		{
			// Every send and receive helper below forwards to Socket, which is assigned only by
			// the session's StartService, so the service must be started first.
			return Socket.Send(value);
		}

		public bool Receive(out uint value)
		{
			return Socket.Receive(out value, 0);
		}

		public bool SendArrayPacket(NSPropertyListFormat format, params object[] values)
		{
			NSArray array = new NSArray(values);
			return SendPacket(array, format);
		}

		public bool SendPacket(NSArray array, NSPropertyListFormat format)
		{
			return Socket.SendPacket(array, format);
		}

		public bool SendPacket(NSDictionary dict, NSPropertyListFormat format)
		{
			return Socket.SendPacket(dict, format);
		}

		public bool SendPacket(NSPropertyList properyList, NSPropertyListFormat format)
		{
			return Socket.SendPacket(properyList, format);
		}

		public bool SendBinaryPacket(params object[] values)
		{
			NSArray array = new NSArray(values);
			return SendBinaryPacket(array);
		}

		public bool SendBinaryPacket(NSArray array)
		{
			return Socket.SendPacket(array, NSPropertyListFormat.Binary);
		}

		public bool SendBinaryPacket(NSDictionary dict)
		{
			return Socket.SendPacket(dict, NSPropertyListFormat.Binary);
		}

		public bool SendBinaryPacket(NSPropertyList properyList)
		{
			return Socket.SendPacket(properyList, NSPropertyListFormat.Binary);
		}

		public bool SendPacket(byte[] buffer)
		{
			// Sends the whole buffer from offset 0.
			return Socket.SendPacket(buffer, 0, buffer.Length);
		}

		public bool SendPacket(byte[] buffer, int offset, int count)
		{
			return Socket.SendPacket(buffer, offset, count);
		}

		public bool ReceivePacket(out byte[] buffer)
		{
			return Socket.ReceivePacket(out buffer, 0);
		}

		public int ReceivePacket(byte[] buffer, int offset, int count, out int remainder)
		{
			return Socket.ReceivePacket(buffer, offset, count, out remainder);
		}

		public bool ReceivePacket(out NSPropertyList plist)
		{
			// The overloads without a format let the socket detect the plist format (Auto); the
			// Binary variants force binary.
			return Socket.ReceivePacket(out plist, NSPropertyListFormat.Auto, 0);
		}

		public bool ReceivePacket(out NSDictionary dict)
		{
			return Socket.ReceivePacket(out dict, NSPropertyListFormat.Auto, 0);
		}

		public bool ReceivePacket(out NSArray array)
		{
			return Socket.ReceivePacket(out array, NSPropertyListFormat.Auto, 0);
		}

		public bool ReceivePacket(out NSPropertyList props, NSPropertyListFormat format)
		{
			return Socket.ReceivePacket(out props, format, 0);
		}

		public bool ReceivePacket(out NSDictionary dict, NSPropertyListFormat format)
		{
			return Socket.ReceivePacket(out dict, format, 0);
		}

		public bool ReceivePacket(out NSArray array, NSPropertyListFormat format)
		{
			return Socket.ReceivePacket(out array, format, 0);
		}

		public bool ReceiveBinaryPacket(out NSPropertyList plist)
		{
			return this.ReceivePacket(out plist, NSPropertyListFormat.Binary);
		}

		public bool ReceiveBinaryPacket(out NSDictionary dict)
		{
			return this.ReceivePacket(out dict, NSPropertyListFormat.Binary);
		}

		public bool ReceiveBinaryPacket(out NSArray array)
		{
			return this.ReceivePacket(out array, NSPropertyListFormat.Binary);
		}

		public AMDeviceId Id
		{
			get
			{
				return id;
			}
		}
		public string Name
		{
			get { return serviceName; }
		}
		public AppleSocket Socket
		{
			get { return socket; }
		}
		public System.IO.Stream Stream
		{
			get { return socket.Stream; }
		}
		public bool Started
		{
			// Requires the flag, a socket and a live connection; the protected setter changes only
			// the raw flag.
			get { return started && socket != null && socket.Connected; }
			protected set { started = value; }
		}

		public bool WriteLog
		{
			get { return writeLog; }
			set { writeLog = value; }
		}
	}

	/// <summary>
	/// Adds the name of the service that failed to start to the numeric lockdown error code carried
	/// by the base exception.
	/// </summary>
	public sealed class ServiceStartException : DeviceInfoException
	{

		private string serviceName;

		internal ServiceStartException(string message, string serviceName, int errorCode) : base(message, errorCode)
		{
			this.serviceName = serviceName;
		}

		public string ServiceName
		{
			get { return serviceName; }
		}
	}
}
