/*
 * Holds a lockdown connection to one device. The constructor creates the LockdownClient, and Start
 * connects, validates pairing if needed and opens a session with the device id's host id.
 * StartService, GetValue and SetValue then forward to that client. Stop ends the session and
 * closes the connection, and Dispose also drops the client reference.
 */
using A;
using System;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// 手机会话
	/// </summary>
	public class Session : IDisposable
	{

		/// <summary>
		/// 手机id
		/// </summary>
		private AMDeviceId id;
		/// <summary>
		/// 手机客户端
		/// </summary>
		private LockdownClient client;
		private bool started;

		public Session(AMDeviceId id)
		{
			this.id = id;
			this.client = new LockdownClient(id);
		}

		~Session()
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
			if (disposing)
			{
				Stop();
				client = null;
			}
		}

		/// <summary>
		/// 断开会话
		/// </summary>
		public void Stop()
		{
			// StopSession is sent before Close while the connection is still open; the client
			// object is kept, so a later Start can reconnect it.
			LockdownClient client = this.client;
			if (client != null)
			{
				client.StopSession();
				client.Close();
			}
			this.started = false;
		}

		/// <summary>
		/// 开启会话
		/// </summary>
		public LockdownErrorCode Start()
		{
			return this.InternalStart(false);
		}

		/// <summary>
		/// Returns Success at once if already started, and a null id leaves the code Undefined.
		/// Pairing is validated only when the client reports no pairing, and a failed validation
		/// returns its code without starting.
		/// </summary>
		internal LockdownErrorCode InternalStart(bool reconnect)
		{
			LockdownErrorCode errorCode = LockdownErrorCode.Undefined;
			if (started)
			{
				return LockdownErrorCode.Success;
			}
			if (!started && id != null)
			{
				errorCode = this.client.AutoConnect();
				if (errorCode == LockdownErrorCode.Success)
				{
					if (!client.HasPaired())
					{
						errorCode = client.ValidatePair();
						if (errorCode != LockdownErrorCode.Success)
						{
							return errorCode;
						}
					}

					try
					{
						errorCode = this.client.StartSession(this.id.HostID);
						if (errorCode == LockdownErrorCode.Success)
						{
							started = true;
						}
					}
					catch
					{
						// Any exception from StartSession marks the pair record invalid. With
						// reconnect false it is rethrown, which is the Start() path. Otherwise the
						// connection is closed and reopened, and InvalidPairRecord is returned
						// with started still false.
						id.InvalidPairRecord();

						if (!reconnect)
						{
							throw;
						}



						Stop();
						client.AutoConnect();

						return LockdownErrorCode.InvalidPairRecord;
					}
				}
			}
			return errorCode;
		}

		public LockdownErrorCode StartService(string serviceName, bool sendEscrowBag, out AppleSocket service)
		{
			return this.client.StartServiceWithEscrowBag(serviceName, sendEscrowBag, out service);
		}

		internal NSPropertyList GetValue(string domainName)
		{
			// Forwards with string.Empty as the key name.
			return GetValue(domainName, string.Empty);
		}

		internal NSPropertyList GetValue(string domainName, string keyName)
		{
			return new NSPropertyList(this.client.GetValue(domainName, keyName));
		}

		internal NSDictionary GetDictionary(string domainName)
		{
			return GetDictionary(domainName, string.Empty);
		}

		internal NSDictionary GetDictionary(string domainName, string keyName)
		{
			// GetValue wraps the client's result in a new NSPropertyList; the dictionary returned
			// is its ContentDict.
			NSPropertyList props = this.GetValue(domainName, keyName);
			if (props != null)
			{
				return props.ContentDict;
			}
			return null;
		}

		internal object GetValueObject(string domainName, string keyName)
		{
			return this.client.GetValue(domainName, keyName);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, string value)
		{
			return this.client.SetValue(domainName, keyName, value);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, int value)
		{
			// The cast to object routes int, double and bool values to the client's object-typed
			// SetValue overload.
			return this.client.SetValue(domainName, keyName, (object)value);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, double value)
		{
			return this.client.SetValue(domainName, keyName, (object)value);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, bool value)
		{
			return this.client.SetValue(domainName, keyName, (object)value);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, NSDictionary value)
		{
			return this.client.SetValue(domainName, keyName, value);
		}

		internal LockdownErrorCode SetValue(string domainName, string keyName, NSArray value)
		{
			return this.client.SetValue(domainName, keyName, value);
		}

		/// <summary>
		/// 会话是否已经开始
		/// </summary>
		public bool Started
		{
			get { return started; }
		}

		public LockdownClient Client
		{
			get
			{
				return client;
			}
		}
	}

	public sealed class SessionStartException : DeviceInfoException
	{

		public SessionStartException(string message, int errorCode)
			: base(message, errorCode)
		{
		}
	}
}
