/*
 * Wraps a LockdownClient for one device connection. Start connects and pairs when the existing
 * pairing does not validate, then starts a session with the device's host id. StartService and the
 * GetValue/SetValue overloads forward to the client without checking IsStarted. Close stops the
 * session, disconnects and clears the started flag, so a later Start connects again. Dispose runs
 * Close and then drops the client, while the finalizer's Dispose(false) does no cleanup.
 */
using System;
using ZALRELIN.Device.IOS.Network.Plist;
using ZALRELIN.Device.IOS.Network.Protocols.LockdownValues;

namespace ZALRELIN.Device.IOS.Sync
{
    /// <summary>
    /// A paired lockdown session with a device.
    /// </summary>
    public class LockdownSession : IDisposable
    {
        DeviceConnection _device;
        LockdownClient _client;
        /// <summary>
        /// Set only when StartSession returns Success; Close clears it.
        /// </summary>
        bool _isStarted;

        public LockdownSession(DeviceConnection device)
        {
            _device = device;
            // The client is created here but does not connect until Start.
            _client = new LockdownClient(device);
        }

        ~LockdownSession()
        {
            // Passing false skips Close, so the finalizer makes no calls on the client.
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
                // Close must run before the client is nulled because it reads _client to stop the
                // session and disconnect.
                Close();

                _client = null;
            }
        }

        public void Close()
        {
            LockdownClient client = _client;
            if (client != null)
            {
                client.StopSession();
                client.Disconnect();
            }

            _isStarted = false;
        }

        public AppleError Start()
        {
            return Start(false);
        }

        /// <summary>
        /// Returns Success at once when already started, and UndefinedError when there is no
        /// device. Otherwise it returns the first failure among Connect, Pair and StartSession, or
        /// StartSession's result. If StartSession throws, the device is disconnected and the
        /// exception is rethrown unless suppressErrors is true.
        /// </summary>
        internal AppleError Start(bool suppressErrors)
        {
            AppleError error = AppleError.UndefinedError;

            if (_isStarted)
            {
                error = AppleError.Success;
            }
            else
            {
                if (!_isStarted && _device != null)
                {
                    if ((error = _client.Connect()) == AppleError.Success)
                    {
                        // Pairing runs only when validation fails; a pairing error is returned at
                        // once, leaving the client connected and _isStarted false.
                        if (!_client.ValidatePair())
                        {
                            error = _client.Pair();
                            if (error != AppleError.Success)
                                return error;
                        }

                        try
                        {
                            error = _client.StartSession(_device.HostId);
                            if (error == AppleError.Success)
                                _isStarted = true;
                        }
                        catch (Exception)
                        {
                            _device.Disconnect();

                            if (!suppressErrors)
                                throw;

                            // Close tears down the session and connection, and Connect then
                            // reopens the client. Connect's result is not checked, and the caller
                            // gets InvalidPairRecordError either way.
                            Close();
                            _client.Connect();

                            return AppleError.InvalidPairRecordError;
                        }
                    }
                }
            }

            return error;
        }

        public AppleError StartService(string serviceName, bool enableSsl, out ServiceConnection connection)
        {
            return _client.StartService(serviceName, enableSsl, out connection);
        }

        internal PlistObject GetValue(string domain)
        {
            return GetValue(domain, string.Empty);
        }

        internal PlistObject GetValue(string domain, string key)
        {
            return new PlistObject(_client.GetValue(domain, key));
        }

        internal PlistDictionary GetDictionary(string domain)
        {
            return GetDictionary(domain, string.Empty);
        }

        internal PlistDictionary GetDictionary(string domain, string key)
        {
            PlistObject value = GetValue(domain, key);
            // ReferenceEquals tests identity directly and bypasses any == operator PlistObject
            // defines.
            if (!ReferenceEquals(value, null))
                return value.Dictionary;

            return null;
        }

        /// <summary>
        /// Unlike GetValue, returns the client's value without wrapping it in a PlistObject.
        /// </summary>
        internal object GetRawValue(string domain, string key)
        {
            return _client.GetValue(domain, key);
        }

        internal AppleError SetValue(string domain, string key, string value)
        {
            return _client.SetValue(domain, key, value);
        }

        internal AppleError SetValue(string domain, string key, int value)
        {
            return _client.SetValue(domain, key, value);
        }

        internal AppleError SetValue(string domain, string key, double value)
        {
            return _client.SetValue(domain, key, value);
        }

        internal AppleError SetValue(string domain, string key, bool value)
        {
            return _client.SetValue(domain, key, value);
        }

        internal AppleError SetValue(string domain, string key, PlistDictionary value)
        {
            return _client.SetValue(domain, key, value);
        }

        internal AppleError SetValue(string domain, string key, PlistArray value)
        {
            return _client.SetValue(domain, key, value);
        }

        public bool IsStarted => _isStarted;

        public LockdownClient Client => _client;
    }
}
