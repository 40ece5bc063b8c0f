/*
 * Base class for a connection to one named device service. Open takes a lockdown session from the
 * device, asks it to start the service without SSL and stores the returned ServiceConnection. It
 * disposes that session and, on success, calls the OnOpen hook. The Send, Receive and
 * ReceiveResultObject overloads forward straight to that connection. Close calls OnClose if the
 * service was opened, closes the connection and clears the flag. Dispose runs Close and drops the
 * connection, and the finalizer does no cleanup. OnOpenConnection, OnOpen and OnClose are the
 * virtual hooks subclasses can override.
 */
using System;
using System.IO;
using ZALRELIN.Device.IOS.Network.Plist;
using ZALRELIN.Device.IOS.Network.Protocols.LockdownValues;

namespace ZALRELIN.Device.IOS.Sync
{
    /// <summary>
    /// A base connection to a mobile service.
    /// </summary>
    public class Service : IDisposable
    {
        /// <summary>
        /// The device the service is started on.
        /// </summary>
        protected readonly DeviceConnection _device;

        /// <summary>
        /// Written through the out parameter of each StartService call, so a failed start can still
        /// replace an earlier connection.
        /// </summary>
        ServiceConnection _connection;
        string _serviceName;
        /// <summary>
        /// IsOpen also requires a live connection, so this flag alone can stay true after the link
        /// drops.
        /// </summary>
        bool _isOpened;
        bool _hexDump;

        /// <summary>
        /// lockdown must be non-null, since its Device is read before the body runs.
        /// </summary>
        public Service(LockdownConnection lockdown, string serviceName)
            : this(lockdown.Device, serviceName)
        {
        }

        public Service(DeviceConnection device, string serviceName)
        {
            _device = device;
            _serviceName = serviceName;

            // The flag is copied onto a connection only inside StartService, so setting HexDump
            // later reaches the next started connection, not the current one.
            if (Log.IsEnabled(Logger.LevelDebug))
                HexDump = true;
        }

        ~Service()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// <para>Implements <see cref="IDisposable.Dispose"/>.</para>
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <para>Clean up any resources being used.</para>
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // check if this method is called from Dispose(),
            // and not from the finalizer or garbage collector
            if (disposing)
            {
                Close();

                // After Dispose, Connection is null, so every forwarding Send or Receive call
                // throws NullReferenceException.
                _connection = null;
            }
        }

        /// <summary>
        /// When already open, returns true without restarting. Otherwise it starts the service with
        /// throwOnError true, so a failed start throws ServiceStartException instead of returning
        /// false. With no device it returns the stale flag.
        /// </summary>
        protected virtual bool OnOpenConnection(LockdownSession session, bool enableSsl)
        {
            if (!IsOpen)
            {
                if (_device != null)
                {
                    return StartService(session, enableSsl, true) == AppleError.Success;
                }
            }

            return _isOpened;
        }

        /// <summary>
        /// Returns UndefinedError when there is no device. Any other failure is logged with the
        /// service name and error text. InvalidEntitlementsError first resets the device
        /// connection.
        /// </summary>
        AppleError StartService(LockdownSession session, bool enableSsl, bool throwOnError)
        {
            AppleError error = AppleError.UndefinedError;

            if (_device != null)
            {
                error = session.StartService(_serviceName, enableSsl, out _connection);
                // The hex-dump setting is applied even when the start failed but a connection
                // object came back.
                if (_connection != null)
                {
                    _connection.HexDump = _hexDump;
                }

                if (error != AppleError.Success)
                {
                    if (error == AppleError.InvalidEntitlementsError)
                        _device.ResetConnection();

                    string message = string.Format(ServicesStrings.LockdownStart, _serviceName, LockdownClient.GetErrorString(error));
                    Log.Write(message, Logger.LevelError);

                    if (throwOnError)
                        throw new ServiceStartException(message, _serviceName, (int)error);
                }
            }

            return error;
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Starts the service without setting _isOpened or calling OnOpen. Returns
        /// DeviceDisconnectedError with no device. When throwOnError is false, any exception,
        /// including a failed session fetch, is logged and reported as InvalidPairRecordError.
        /// </summary>
        internal AppleError StartService(bool enableSsl, bool throwOnError)
        {
            if (_device != null)
            {
                try
                {
                    // Disposing the lockdown session stops it and disconnects its client; the
                    // started service connection kept in _connection outlives it.
                    using (LockdownSession session = _device.Session)
                    {
                        return StartService(session, enableSsl, throwOnError);
                    }
                }
                catch (Exception ex)
                {
                    if (throwOnError)
                        throw;

                    Log.Write(ex);
                    return AppleError.InvalidPairRecordError;
                }
            }

            return AppleError.DeviceDisconnectedError;
        }

        /// <summary>
        /// Dereferences _device without a null check; both callers check it first. SSL is never
        /// requested on this path.
        /// </summary>
        bool OpenConnection()
        {
            using (LockdownSession session = _device.Session)
            {
                _isOpened = OnOpenConnection(session, false);
            }

            // OnOpen runs after the lockdown session has been disposed, so the hook can use only
            // the service connection.
            if (_isOpened)
                OnOpen();

            return _isOpened;
        }

        /// <summary>
        /// Returns true without reconnecting when already open. ServiceStartException from
        /// OnOpenConnection propagates to the caller.
        /// </summary>
        public bool Open()
        {
            if (!IsOpen)
            {
                if (_device != null)
                    OpenConnection();
            }

            return _isOpened;
        }

        /// <summary>
        /// OnClose runs before the connection closes, so the hook can still send. The connection
        /// object is kept, and a later Open replaces it.
        /// </summary>
        public virtual void Close()
        {
            if (_isOpened)
                OnClose();

            ServiceConnection connection = _connection;
            if (connection != null)
                connection.Close();

            _isOpened = false;
        }

        /// <summary>
        /// The forwarding methods below all dereference Connection, which is null until a start has
        /// run, so Open or StartService must come first.
        /// </summary>
        public bool SendUInt32(uint value)
        {
            return Connection.SendUInt32(value);
        }

        public bool ReceiveUInt32(out uint value)
        {
            return Connection.ReceiveUInt32(out value, 0);
        }

        public bool Send(Codec codec, params object[] values)
        {
            PlistArray result = new PlistArray(values);
            return SendResultObject(result, codec);
        }

        public bool SendResultObject(PlistArray value, Codec codec)
        {
            return Connection.Send(value, codec);
        }

        public bool SendResultObject(PlistDictionary value, Codec codec)
        {
            return Connection.Send(value, codec);
        }

        public bool SendResultObject(PlistObject value, Codec codec)
        {
            return Connection.Send(value, codec);
        }

        public bool Send(params object[] values)
        {
            PlistArray result = new PlistArray(values);
            return Send(result);
        }

        public bool Send(PlistArray value)
        {
            return Connection.Send(value, Codec.BinaryPlist);
        }

        public bool Send(PlistDictionary value)
        {
            return Connection.Send(value, Codec.BinaryPlist);
        }

        public bool Send(PlistObject value)
        {
            return Connection.Send(value, Codec.BinaryPlist);
        }

        public bool SendData(byte[] value)
        {
            return Connection.SendData(value, 0, value.Length);
        }

        public bool SendData(byte[] value, int pvOffset, int cbLength)
        {
            return Connection.SendData(value, pvOffset, cbLength);
        }

        public bool Receive(out byte[] value)
        {
            return Connection.Receive(out value, 0);
        }

        public int Receive(byte[] value, int pvOffset, int cbLength, out int bytesRead)
        {
            return Connection.Receive(value, pvOffset, cbLength, out bytesRead);
        }

        /// <summary>
        /// The plain Receive overloads decode with Codec.Default, whereas the codec-less
        /// ReceiveResultObject overloads use BinaryPlist.
        /// </summary>
        public bool Receive(out PlistObject value)
        {
            return Connection.Receive(out value, Codec.Default, 0);
        }

        public bool Receive(out PlistDictionary value)
        {
            return Connection.Receive(out value, Codec.Default, 0);
        }

        public bool Receive(out PlistArray value)
        {
            return Connection.Receive(out value, Codec.Default, 0);
        }

        public bool ReceiveResultObject(out PlistObject value, Codec codec)
        {
            return Connection.Receive(out value, codec, 0);
        }

        public bool ReceiveResultObject(out PlistDictionary value, Codec codec)
        {
            return Connection.Receive(out value, codec, 0);
        }

        public bool ReceiveResultObject(out PlistArray value, Codec codec)
        {
            return Connection.Receive(out value, codec, 0);
        }

        public bool ReceiveResultObject(out PlistObject value)
        {
            return ReceiveResultObject(out value, Codec.BinaryPlist);
        }

        public bool ReceiveResultObject(out PlistDictionary value)
        {
            return ReceiveResultObject(out value, Codec.BinaryPlist);
        }

        public bool ReceiveResultObject(out PlistArray value)
        {
            return ReceiveResultObject(out value, Codec.BinaryPlist);
        }

        public DeviceConnection Device => _device;

        public string ServiceName => _serviceName;

        public ServiceConnection Connection => _connection;

        public Stream Stream => _connection.Stream;

        /// <summary>
        /// A dropped connection makes this false while _isOpened stays true, so Open starts the
        /// service again and Close still calls OnClose.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpened && _connection != null && _connection.IsConnected; }
            // Sets the flag directly, bypassing the connection checks the getter applies.
            protected set { _isOpened = value; }
        }

        public bool HexDump
        {
            get { return _hexDump; }
            set { _hexDump = value; }
        }
    }
}
