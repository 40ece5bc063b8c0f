using FRX = ZALRELIN.Serialization.NSDictionary;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using ERX = ZALRELIN.Serialization.NSArray;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using URX = ZALRELIN.Serialization.NSDataType;
namespace A
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;

    public class SocketConnection : IDisposable
    {
        public const int MaxChunkSize = 0x10000;
        public const int MaxMessageSize = 0x10000000;
        private bool traceEnabled;
        private string name;
        private EndPoint endPoint;
        private Socket socket;
        private Stream networkStream;
        private Stream sslStream;
        private bool bigEndian;

        public SocketConnection(EndPoint endPoint)
        {
            this.endPoint = endPoint;
        }

        public SocketConnection(IntPtr handle, bool flag)
        {
            this.socket = XKN.I(handle, AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP, true);
            this.networkStream = new NetworkStream(this.socket);
        }

        ~SocketConnection()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
                this.socket = PIL.I;
            }
        }

        public void Close()
        {
            Stream secure = this.sslStream;
            if (secure != null)
            {
                this.sslStream = NXL.I;
                secure.Close();
            }
            Stream stream2 = this.networkStream;
            if (stream2 != null)
            {
                this.networkStream = NXL.I;
                stream2.Close();
            }
            Socket current = this.socket;
            if (current != null)
            {
                try
                {
                    current.Close();
                }
                catch
                {
                }
            }
        }

        public bool Connect()
        {
            if (this.endPoint != null)
            {
                this.Close();
                try
                {
                    this.socket = new Socket(this.endPoint.AddressFamily, SocketType.Stream, ProtocolType.IP);
                    this.socket.Connect(this.endPoint);
                    this.networkStream = new NetworkStream(this.socket);
                }
                catch (SocketException exception)
                {
                    if (exception.SocketErrorCode != SocketError.ConnectionRefused)
                    {
                        throw;
                    }
                }
            }
            return (this.networkStream != NXL.I);
        }

        public bool StartSsl(JBL pairRecord)
        {
            if (this.sslStream == null)
            {
                try
                {
                    if (pairRecord != null)
                    {
                        X509Certificate2Collection certificates = pairRecord.Certificates;
                        SslStream stream = new SslStream(this.networkStream, true, new RemoteCertificateValidationCallback(this.ValidateServerCertificate), new LocalCertificateSelectionCallback(this.SelectLocalCertificate));
                        stream.AuthenticateAsClient((this.endPoint != null) ? this.endPoint.ToString() : string.Empty, certificates, SslProtocols.Default, false);
                        this.sslStream = stream;
                        JKN.I(KOL.I(31097), MKN.Debug);
                        return true;
                    }
                }
                catch (Exception)
                {
                    this.StopSsl();
                    throw;
                }
            }
            return false;
        }

        public void StopSsl()
        {
            Stream secure = this.sslStream;
            if (secure != null)
            {
                this.sslStream = NXL.I;
                secure.Close();
            }
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return true;
        }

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
            Stream z = this.ActiveStream;
            if (z != null)
            {
                z.Flush();
            }
        }

        public int Receive(IntPtr buffer, int length, int timeout)
        {
            byte[] T = COL.I(length);
            int count = this.Receive(T, 0, length, timeout);
            if (count > 0)
            {
                Marshal.Copy(T, 0, buffer, count);
            }
            return count;
        }

        public int Send(IntPtr buffer, int length)
        {
            byte[] T = COL.I(length);
            Marshal.Copy(buffer, T, 0, length);
            return this.Send(T, 0, length);
        }

        public int Send(byte[] buffer, int offset, int count)
        {
            int num = 0;
            try
            {
                Stream z = this.ActiveStream;
                if (z == null)
                {
                    return -1;
                }
                z.Write(buffer, offset, count);
                num = count;
            }
            catch (ObjectDisposedException)
            {
                return -1;
            }
            catch (Exception exception)
            {
                SocketException socketException = OIL.I(exception.InnerException);
                bool flag = true;
                if (socketException != null)
                {
                    switch (socketException.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                        case SocketError.ConnectionReset:
                        case SocketError.NotConnected:
                        case SocketError.Shutdown:
                        case SocketError.ConnectionRefused:
                        case SocketError.OperationAborted:
                        case SocketError.NotSocket:
                            this.Close();
                            flag = false;
                            break;
                    }
                }
                num = -1;
                if (flag)
                {
                    string message = string.Format(KOL.I(31122), this.name, exception);
                    JKN.I(message, MKN.Error);
                    throw new DeviceInfoException(message, exception);
                }
            }
            return num;
        }

        public int Receive(byte[] buffer, int offset, int count)
        {
            return this.Receive(buffer, offset, count, 0);
        }

        public int Receive(byte[] buffer, int offset, int count, int timeout)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(KOL.I(31175));
            }
            if ((offset < 0) || (offset > buffer.Length))
            {
                throw new ArgumentOutOfRangeException(KOL.I(31188));
            }
            if ((count < 0) || (count > (buffer.Length - offset)))
            {
                throw new ArgumentOutOfRangeException(KOL.I(31201));
            }
            if (count > 0x10000000)
            {
                return -1;
            }
            int num = 0;
            try
            {
                if (count > 0)
                {
                    int chunk = count;
                    if (count > 0x10000)
                    {
                        chunk = 0x10000;
                    }
                    Stream z = this.ActiveStream;
                    if (z != null)
                    {
                        if (this.socket != null)
                        {
                            this.socket.ReceiveTimeout = (timeout > 0) ? timeout : 0;
                        }
                        int num2;
                        while ((num2 = z.Read(buffer, offset + num, Math.Min(chunk, count - num))) > 0)
                        {
                            num += num2;
                            if (num >= count)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        num = -1;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                return -1;
            }
            catch (Exception exception)
            {
                SocketException socketException = OIL.I(exception.InnerException);
                bool flag = true;
                if (socketException != null)
                {
                    switch (socketException.SocketErrorCode)
                    {
                        case SocketError.ConnectionAborted:
                        case SocketError.ConnectionReset:
                        case SocketError.NotConnected:
                        case SocketError.Shutdown:
                        case SocketError.ConnectionRefused:
                        case SocketError.OperationAborted:
                        case SocketError.Interrupted:
                        case SocketError.NotSocket:
                            this.Close();
                            flag = false;
                            break;
                    }
                    // A wait that the caller bounded ran out: a failed receive, not a broken link.
                    if (timeout > 0 && (socketException.SocketErrorCode == SocketError.TimedOut || socketException.SocketErrorCode == SocketError.WouldBlock))
                    {
                        flag = false;
                    }
                }
                num = -1;
                if (flag)
                {
                    string message = string.Format(KOL.I(31212), this.name, exception);
                    JKN.I(message, MKN.Error);
                    throw new DeviceInfoException(message, exception);
                }
            }
            return num;
        }

        public bool SendLength(uint length)
        {
            int cb = Marshal.SizeOf(length);
            byte[] bytes = this.bigEndian ? WKN.Z(length) : RYN.Z(length);
            return this.Send(bytes, 0, cb) == cb;
        }

        public bool ReceiveLength(out uint length, int timeout = 0)
        {
            length = 0;
            int cb = Marshal.SizeOf(length);
            byte[] buffer = COL.I(cb);
            bool flag = this.Receive(buffer, 0, cb, timeout) == cb;
            if (flag)
            {
                if (this.bigEndian)
                {
                    length = WKN.I(buffer, 0);
                }
                else
                {
                    length = RYN.I(buffer, 0);
                }
            }
            else
            {
                length = 0;
            }
            return flag;
        }

        public bool SendPlist(DMX format, params object[] items)
        {
            ERX erx = new ERX(items);
            return this.SendPlist(erx, format);
        }

        public bool SendPlist(ERX plist, DMX format)
        {
            return this.SendPlist(new CRX(plist), format);
        }

        public bool SendPlist(FRX plist, DMX format)
        {
            return this.SendPlist(new CRX(plist), format);
        }

        public bool SendPlist(CRX plist, DMX format)
        {
            if (this.traceEnabled && JKN.I(MKN.Debug))
            {
                JKN.I(string.Format(KOL.I(31271), this.name), MKN.Debug);
                string str = plist.ToString();
                str = str.Substring(0, Math.Min(0x400, str.Length));
                JKN.I(str, MKN.Debug);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                plist.Save(stream, format);
                byte[] buffer = stream.GetBuffer();
                return this.SendMessage(buffer, 0, (int) stream.Length);
            }
        }

        public bool SendMessage(byte[] data)
        {
            return this.SendMessage(data, 0, data.Length);
        }

        public bool SendMessage(byte[] data, int offset, int count)
        {
            uint numToSend = (uint) count;
            bool flag = this.SendLength(numToSend) && (this.Send(data, offset, count) == count);
            if (flag)
            {
                Stream z = this.ActiveStream;
                if (z != null)
                {
                    z.Flush();
                }
            }
            return flag;
        }

        public bool SkipMessage()
        {
            byte[] buffer;
            return this.ReceiveMessage(out buffer, 0);
        }

        public bool ReceiveMessage(out byte[] data, int timeout = 0)
        {
            data = null;
            uint num;
            bool flag = this.ReceiveLength(out num, timeout);
            if (!flag)
            {
                return flag;
            }
            if (num >= 0x10000000)
            {
                string message = string.Format(KOL.I(31304), this.name, num);
                JKN.I(message, MKN.Error);
                throw new DeviceInfoException(message);
            }
            data = COL.I((int) num);
            flag = (num > 0) ? (this.Receive(data, 0, (int) num, timeout) == num) : true;
            return flag;
        }

        public int ReceiveMessage(byte[] buffer, int offset, int count, out int remaining)
        {
            remaining = 0;
            uint num;
            if (!this.ReceiveLength(out num, 0))
            {
                return -1;
            }
            int num2 = 0;
            if (num > 0)
            {
                num2 = this.Receive(buffer, offset, (int) Math.Min((long) num, (long) count));
                if (num2 <= 0)
                {
                    return -1;
                }
                remaining = (int) (num - num2);
            }
            return num2;
        }

        public bool ReceivePlist(out CRX plist, int timeout = 0)
        {
            return this.ReceivePlist(out plist, DMX.Auto, timeout);
        }

        public bool ReceivePlist(out FRX plist, int timeout = 0)
        {
            return this.ReceivePlist(out plist, DMX.Auto, timeout);
        }

        public bool ReceivePlist(out ERX plist, int timeout = 0)
        {
            return this.ReceivePlist(out plist, DMX.Auto, timeout);
        }

        public bool ReceivePlist(out CRX plist, DMX format, int timeout = 0)
        {
            byte[] buffer;
            if (this.ReceiveMessage(out buffer, timeout))
            {
                plist = CRX.FromData(buffer, 0, buffer.Length, format);
                if (this.traceEnabled && JKN.I(MKN.Debug))
                {
                    JKN.I(string.Format(KOL.I(31411), this.name, buffer.Length), MKN.Debug);
                    string str = plist.ToString();
                    str = str.Substring(0, Math.Min(0x400, str.Length));
                    JKN.I(str, MKN.Debug);
                }
                return true;
            }
            plist = null;
            return false;
        }

        public bool ReceivePlist(out FRX plist, DMX format, int timeout = 0)
        {
            CRX crx;
            bool flag = this.ReceivePlist(out crx, format, timeout);
            plist = (crx == null) ? null : crx.ContentDict;
            return flag;
        }

        public bool ReceivePlist(out ERX plist, DMX format, int timeout = 0)
        {
            CRX crx;
            bool flag = this.ReceivePlist(out crx, format, timeout);
            plist = (crx == null) ? null : crx.ContentArray;
            return flag;
        }

        public bool IsConnected
        {
            get
            {
                return ((this.socket != null) && this.socket.Connected);
            }
        }

        public Stream ActiveStream
        {
            get
            {
                if (this.sslStream != null)
                {
                    return this.sslStream;
                }
                return this.networkStream;
            }
        }

        public bool TraceEnabled
        {
            get
            {
                return this.traceEnabled;
            }
            set
            {
                this.traceEnabled = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public int SendBufferSize
        {
            get
            {
                return this.socket.SendBufferSize;
            }
            set
            {
                this.socket.SendBufferSize = value;
            }
        }

        public int ReceiveBufferSize
        {
            get
            {
                return this.socket.ReceiveBufferSize;
            }
            set
            {
                this.socket.ReceiveBufferSize = value;
            }
        }

        public bool IsSecure
        {
            get
            {
                return (this.sslStream != NXL.I);
            }
        }

        public IntPtr Handle
        {
            get
            {
                if (this.socket != null)
                {
                    return this.socket.Handle;
                }
                return IntPtr.Zero;
            }
        }

        public bool BigEndian
        {
            get
            {
                return this.bigEndian;
            }
            set
            {
                this.bigEndian = value;
            }
        }
    }
}
