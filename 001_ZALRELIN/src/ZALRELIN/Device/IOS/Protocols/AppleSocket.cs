using A;
namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using ZALRELIN.Common;
    using ZALRELIN.Serialization;

    public partial class AppleSocket : IDisposable
    {
        /// <summary>
        /// 0x10000 is 65536 bytes, the largest single Read request.
        /// </summary>
        public const int SOCKET_SEND_RECV_SIZE = 0x10000;
        /// <summary>
        /// 0x10000000 is 268435456 bytes (256 MiB), the cap on one receive and on a packet length.
        /// </summary>
        public const int SOCKET_SEND_RECV_MAX_SIZE = 0x10000000;

        private bool _bWriteLog;
        private string _strName;

        private EndPoint _destEP;
        private Socket _s;
        private Stream _stream;
        /// <summary>
        /// Holds the SslStream while SSL is active; the Stream property prefers it over _stream.
        /// </summary>
        private Stream _memStream;

        private bool _isLittleEndian;

        public AppleSocket(EndPoint address)
        {
            _destEP = address;
        }

        public AppleSocket(IntPtr socketHandle, bool owned)
        {
            // _destEP stays null here, so Connect cannot reopen this socket.
            _s = ByteSocket.FromHandle(socketHandle, AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP, true);
            _stream = new NetworkStream(_s);
        }

        ~AppleSocket()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path does nothing; only an explicit Dispose closes the streams.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                _s = null;
            }
        }

        /// <summary>
        /// The SSL stream wraps _stream, so it is closed first. Each field is cleared before its
        /// Close call. _s is closed but not cleared, so Connected then reads the closed socket's
        /// state.
        /// </summary>
        public void Close()
        {
            if (_memStream != null)
            {
                Stream tempStream = _memStream;
                _memStream = null;
                tempStream.Close();
            }
            if (_stream != null)
            {
                Stream tempStream = _stream;
                _stream = null;
                tempStream.Close();
            }
            if (_s != null)
            {
                try
                {
                    _s.Close();
                }
                catch { }

            }
        }

        /// <summary>
        /// Returns false when the peer refuses the connection; other socket errors propagate.
        /// Without an endpoint, as with the handle constructor, nothing is reconnected and the
        /// result only reports whether a stream exists.
        /// </summary>
        public bool Connect()
        {
            if (_destEP != null)
            {
                // Drops any earlier connection, including its SSL layer, before opening a new one.
                Close();

                try
                {
                    _s = new Socket(_destEP.AddressFamily, SocketType.Stream, ProtocolType.IP);
                    _s.Connect(_destEP);

                    _stream = new NetworkStream(_s);
                }
                catch (SocketException sex)
                {
                    if (sex.SocketErrorCode != SocketError.ConnectionRefused)
                    {
                        throw;
                    }
                }
            }

            return _stream != null;
        }

        /// <summary>
        /// Returns false when SSL is already active or pairRecord is null. Inner stream is kept
        /// open by the SslStream, so StopSSL returns the connection to plain traffic instead of
        /// closing it.
        /// </summary>
        public bool StartSSL(PairRecordData pairRecord)
        {
            if (_memStream == null)
            {
                try
                {
                    if (pairRecord != null)
                    {
                        X509Certificate2Collection certificates = pairRecord.Certificates;

                        SslStream  sslStream = new SslStream(_stream, true, new RemoteCertificateValidationCallback(ValidateServerCertificate), new LocalCertificateSelectionCallback(SelectLocalCertificate));

                        // The target host is an empty string for sockets built from a handle,
                        // since they have no endpoint.
                        sslStream.AuthenticateAsClient(_destEP != null ? _destEP.ToString() : string.Empty, certificates, SslProtocols.Default, false);

                        // Installed before Flush so Stream already returns the SSL layer.
                        _memStream = sslStream;

                        sslStream.Flush();

                        JKN.I("SSL connection established", MKN.Debug);
                        return true;
                    }
                }
                catch (Exception)
                {
                    // Removes the SSL layer if it was installed, then rethrows.
                    StopSSL();
                    throw;
                }
            }
            return false;
        }

        public void StopSSL()
        {
            if (_memStream != null)
            {
                Stream sslStream = _memStream;
                _memStream = null;
                sslStream.Close();
            }
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Offers the first supplied certificate. A null result means no client certificate is
        /// sent.
        /// </summary>
        private X509Certificate SelectLocalCertificate(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            if (localCertificates.Count > 0)
            {
                return localCertificates[0];
            }
            return null;
        }

        public void Flush()
        {
            Stream stream = Stream;
            if (stream != null)
            {
                stream.Flush();
            }
        }

        /// <summary>
        /// Receives into a managed array and copies out only the bytes actually read. On 0 or -1
        /// the native buffer is left untouched.
        /// </summary>
        public int FixSizeReceive(IntPtr buffer, int count, int timeout)
        {
            byte[] data = new byte[count];
            int bytesReceive = FixSizeReceive(data, 0, count, timeout);
            if (bytesReceive > 0)
            {
                Marshal.Copy(data, 0, buffer, bytesReceive);
            }
            return bytesReceive;
        }

        /// <summary>
        /// Copies count bytes out of native memory before sending, so buffer must hold at least
        /// count bytes.
        /// </summary>
        public int FixSizeSend(IntPtr buffer, int count)
        {
            byte[] data = new byte[count];
            Marshal.Copy(buffer, data, 0, count);
            return FixSizeSend(data, 0, count);
        }

        /// <summary>
        /// Returns count on success and -1 when there is no stream, it is disposed, or the link
        /// broke. A broken link also closes the socket. Buffer-space, already-connected and timeout
        /// errors, and exceptions without an inner SocketException, are logged and rethrown as
        /// DeviceInfoException.
        /// </summary>
        public int FixSizeSend(byte[] buffer, int offset, int count)
        {
            int ret = 0;
            try
            {
                Stream stream = Stream;
                if (stream != null)
                {
                    stream.Write(buffer, offset, count);
                    ret = count;
                }
                else
                {
                    ret = -1;
                }
            }
            catch (ObjectDisposedException)
            {
                ret = -1;
            }
            catch (Exception ex)
            {
                SocketException sosx = ex.InnerException as SocketException;
                bool bThrow = true;
                if (sosx != null)
                {
                    switch (sosx.SocketErrorCode)
                    {
                        case SocketError.NoBufferSpaceAvailable:
                        case SocketError.IsConnected:
                        case SocketError.TimedOut:
                            break;
                        case SocketError.ConnectionAborted:
                        case SocketError.ConnectionReset:
                        case SocketError.NotConnected:
                        case SocketError.Shutdown:
                        case SocketError.ConnectionRefused:
                        case SocketError.OperationAborted:
                            {
                                Close();
                                bThrow = false;
                            }
                            break;
                    }
                }

                ret = -1;
                if (bThrow)
                {
                    string strError = string.Format("[{0}]FixSizeSend protocol SocketException: {1}", _strName, ex);
                    JKN.I(strError, MKN.Error);

                    throw new DeviceInfoException(strError, ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// A timeout of 0 waits indefinitely.
        /// </summary>
        public int FixSizeReceive(byte[] buffer, int offset, int count)
        {
            return FixSizeReceive(buffer, offset, count, 0);
        }

        /// <summary>
        /// Reads exactly count bytes unless the stream ends or fails. It returns the bytes read,
        /// which is fewer than count if Read returns 0 early. It returns -1 when there is no
        /// stream, the stream is disposed, the link drops, or count exceeds
        /// SOCKET_SEND_RECV_MAX_SIZE. A count of 0 returns 0 without touching the stream.
        /// </summary>
        public int FixSizeReceive(byte[] buffer, int offset, int count, int timeout)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0 || count > (buffer.Length - offset))
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (count > SOCKET_SEND_RECV_MAX_SIZE)
            {
                return -1;
            }

            int total = 0;
            try
            {
                if (count > 0)
                {
                    int recvSize = count;
                    if (count > SOCKET_SEND_RECV_SIZE)
                    {
                        recvSize = SOCKET_SEND_RECV_SIZE;
                    }

                    int rval;
                    Stream stream = Stream;
                    if (stream != null)
                    {
                        // Set on every call so a timeout from an earlier call does not carry over.
                        // A timeout of 0 or less waits forever.
                        stream.ReadTimeout = timeout > 0 ? timeout : Timeout.Infinite;
                        // Each Read asks for at most 64 KiB. For example, count 150000 is read as
                        // 65536, 65536 and 18928 bytes, or in smaller pieces if the stream returns
                        // less.
                        while ((rval = stream.Read(buffer, offset + total, Math.Min(recvSize, count - total))) > 0)
                        {
                            total += rval;
                            if (total >= count)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        total = -1;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                total = -1;
            }
            catch (Exception ex)
            {
                SocketException sosx = ex.InnerException as SocketException;
                bool bThrow = true;
                if (sosx != null)
                {
                    switch (sosx.SocketErrorCode)
                    {
                        case SocketError.NoBufferSpaceAvailable:
                        case SocketError.IsConnected:
                        case SocketError.TimedOut:
                            break;
                        case SocketError.ConnectionAborted:
                        case SocketError.ConnectionReset:
                        case SocketError.NotConnected:
                        case SocketError.Shutdown:
                        case SocketError.ConnectionRefused:
                            {
                                Close();
                                bThrow = false;
                            }
                            break;
                    }

                    // Aborted or interrupted reads also close the link and return -1 instead of
                    // throwing.
                    switch (sosx.SocketErrorCode)
                    {
                        case SocketError.OperationAborted:
                        case SocketError.Interrupted:
                            {
                                Close();
                                bThrow = false;
                            }
                            break;
                    }

                    // A wait that the caller bounded ran out: a failed receive, not a broken link.
                    if (timeout > 0 && (sosx.SocketErrorCode == SocketError.TimedOut || sosx.SocketErrorCode == SocketError.WouldBlock))
                    {
                        bThrow = false;
                    }
                }

                total = -1;
                    
                if (bThrow)
                {
                    string strError = string.Format("[{0}]FixSizeReceive protocol SocketException: {1}", _strName, ex);
                    JKN.I(strError, MKN.Error);

                    throw new DeviceInfoException(strError, ex);
                }
            }
            return total;
        }

        /// <summary>
        /// Always writes 4 bytes. With IsLittleEndian false, which is the default, 0x12345678 goes
        /// out as 12 34 56 78.
        /// </summary>
        public bool Send(uint value)
        {
            bool result;
            int size = Marshal.SizeOf((object)value);
            byte[] buffer; 
            if (_isLittleEndian)
            {
                buffer = A.EndianBitConverter.getBytes(value);
            }
            else
            {
                buffer = BigEndianBitConverter.GetBytes(value);
            }
            result = (FixSizeSend(buffer, 0, size) == size);
            return result;
        }

        /// <summary>
        /// value is 0 whenever the full 4 bytes were not received.
        /// </summary>
        public bool Receive(out uint value, int timeout = 0)
        {
            bool result = false;
            value = 0;
            int size = Marshal.SizeOf((object)value);
            byte[] data = new byte[size];
            result = (FixSizeReceive(data, 0, size, timeout) == size);
            if (result)
            {
                if (_isLittleEndian)
                {
                    value = A.EndianBitConverter.toUInt32(data, 0);
                }
                else
                {
                    value = BigEndianBitConverter.ToUInt32(data, 0);
                }
            }
            else
            {
                value = 0;
            }
            return result;
        }

        public bool SendArrayPacket(NSPropertyListFormat format, params object[] values)
        {
            NSArray array = new NSArray(values);
            return SendPacket(array, format);
        }

        public bool SendPacket(NSArray array, NSPropertyListFormat format)
        {
            return SendPacket(new NSPropertyList(array), format);
        }

        public bool SendPacket(NSDictionary dict, NSPropertyListFormat format)
        {
            return SendPacket(new NSPropertyList(dict), format);
        }

        public bool SendPacket(NSPropertyList plist, NSPropertyListFormat format)
        {
            if (_bWriteLog) //要发送
            {
                if (JKN.I(MKN.Debug))
                {
                    JKN.I(string.Format("***********[{0}]SendPacket***********", _strName), MKN.Debug);
                    string strData = plist.ToString();
                    // Only the first 0x400 (1024) characters are logged.
                    strData = strData.Substring(0, Math.Min(0x400, strData.Length));
                    JKN.I(strData, MKN.Debug);
                }
            }

            using (MemoryStream stream = new MemoryStream())
            {
                plist.Save(stream, format);
                // GetBuffer returns the whole backing array, which can be longer than the data, so
                // the length comes from stream.Length.
                byte[] buffer = stream.GetBuffer();
                return SendPacket(buffer, 0, (int)stream.Length);
            }
        }

        public bool SendPacket(byte[] buffer)
        {
            return SendPacket(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Frame layout is a 4-byte length prefix followed by the payload. The prefix byte order
        /// follows IsLittleEndian. Flush runs only when both parts were fully written.
        /// </summary>
        public bool SendPacket(byte[] buffer, int offset, int count)
        {
            uint packetLength = (uint)count;

            bool result = Send(packetLength)
                && (FixSizeSend(buffer, offset, count) == count);
            if (result)
            {
                Stream.Flush();
            }
            return result;
        }

        public bool ReceivePacket()
        {
            byte[] data;
            return ReceivePacket(out data);
        }

        /// <summary>
        /// Returns false with buffer null if the length prefix could not be read. A partly received
        /// payload returns false with buffer already allocated. A zero-length packet yields an
        /// empty array and true. Lengths of 256 MiB or more throw before any allocation.
        /// </summary>
        public bool ReceivePacket(out byte[] buffer, int timeout = 0)
        {
            buffer = null;

            uint numRecv;
            bool bValid = Receive(out numRecv, timeout);
            if (bValid)
            {
                if (numRecv >= SOCKET_SEND_RECV_MAX_SIZE)
                {
                    string strError = string.Format("[{0}]Socket too big packet, PacketLength: {1}", _strName, numRecv);
                    JKN.I(strError, MKN.Error);
                    throw new DeviceInfoException(strError);
                }

                buffer = new byte[numRecv];
                if (numRecv > 0)
                {
                    bValid = FixSizeReceive(buffer, 0, (int)numRecv, timeout) == (int)numRecv;
                }
                else
                {
                    bValid = true;
                }
            }
            return bValid;
        }

        /// <summary>
        /// Reads at most count bytes of one packet. remainder is the number of payload bytes still
        /// unread on the stream. For example, len 100 and count 40 return 40 with remainder 60. A
        /// zero-length packet returns 0, and this path always waits without a timeout.
        /// </summary>
        public int ReceivePacket(byte[] buffer, int offset, int count, out int remainder)
        {
            remainder = 0;

            uint len;
            if (Receive(out len, 0))
            {
                int rval = 0;
                if (len > 0)
                {
                    rval = FixSizeReceive(buffer, offset, (int)Math.Min((long)len, (long)count));
                    if (rval > 0)
                    {
                        remainder = (int)((long)len - rval);
                    }
                    else
                    {
                        return -1;
                    }
                }
                return rval;
            }
            return -1;
        }

        public bool ReceivePacket(out NSPropertyList plist, int timeout = 0)
        {
            // Unknown lets FromData pick the format from the data.
            return ReceivePacket(out plist, NSPropertyListFormat.Unknown, timeout);
        }

        public bool ReceivePacket(out NSDictionary dict, int timeout = 0)
        {
            return ReceivePacket(out dict, NSPropertyListFormat.Unknown, timeout);
        }

        public bool ReceivePacket(out NSArray array, int timeout = 0)
        {
            return ReceivePacket(out array, NSPropertyListFormat.Unknown, timeout);
        }

        public bool ReceivePacket(out NSPropertyList props, NSPropertyListFormat format, int timeout = 0)
        {
            byte[] buffer;
            if (ReceivePacket(out buffer, timeout))
            {
                props = NSPropertyList.FromData(buffer, 0, buffer.Length, format);
                if (_bWriteLog)
                {
                    if (JKN.I(MKN.Debug))
                    {
                        JKN.I(string.Format("-----------[{0}]ReceivePacket-----------, Size:{1}", _strName, buffer.Length), MKN.Debug);
                        string strData = props.ToString();
                        strData = strData.Substring(0, Math.Min(0x400, strData.Length));
                        JKN.I(strData, MKN.Debug);
                    }
                }
                return true;
            }
            props = null;
            return false;
        }

        public bool ReceivePacket(out NSDictionary dict, NSPropertyListFormat format, int timeout = 0)
        {
            NSPropertyList plist;
            bool ret = ReceivePacket(out plist, format, timeout);
            // dict is null when no packet was received.
            dict = plist != null ? plist.ContentDict : null;
            return ret;
        }

        public bool ReceivePacket(out NSArray array, NSPropertyListFormat format, int timeout = 0)
        {
            NSPropertyList plist;
            bool ret = ReceivePacket(out plist, format, timeout);
            array = plist != null ? plist.ContentArray : null;
            return ret;
        }

        public bool Connected
        {
            get
            {
                return (_s != null && _s.Connected);
            }
        }

        /// <summary>
        /// Reads and writes go through SSL whenever it is active. The result is null before Connect
        /// and after Close.
        /// </summary>
        public Stream Stream
        {
            get
            {
                return _memStream != null ? _memStream : _stream;
            }
        }

        public bool WriteLog
        {
            get
            {
                return _bWriteLog;
            }
            set
            {
                _bWriteLog = value;
            }
        }

        public string Name
        {
            get
            {
                return _strName;
            }
            set
            {
                _strName = value;
            }
        }

        /// <summary>
        /// Requires a socket; before Connect, _s is null here.
        /// </summary>
        public int SendBufferSize
        {
            get
            {
                return _s.SendBufferSize;
            }
            set
            {
                _s.SendBufferSize = value;
            }
        }

        public int ReceiveBufferSize
        {
            get
            {
                return _s.ReceiveBufferSize;
            }
            set
            {
                _s.ReceiveBufferSize = value;
            }
        }

        public bool IsUseSSL
        {
            get
            {
                return _memStream != null;
            }
        }

        public IntPtr Handle
        {
            get
            {
                // IntPtr.Zero when no socket exists.
                return _s != null ? _s.Handle : IntPtr.Zero;
            }
        }

        public bool IsLittleEndian
        {
            get
            {
                return _isLittleEndian;
            }
            set
            {
                _isLittleEndian = value;
            }
        }
    }
}
