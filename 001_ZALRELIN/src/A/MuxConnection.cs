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
    using System.Runtime.InteropServices;
    using ZALRELIN.Device.IOS.Protocols;

    internal partial class MuxConnection : IDisposable
    {
        public static readonly int DefaultTimeout = 0;
        private static readonly IPAddress LoopbackAddress = IPAddress.Loopback;
        private static readonly int MuxPort = 27015;
        // Read where the unix socket is opened: as a static field its lookup ran in the type's
        // initializer, whose failure left the class unusable and its finalizer throwing.
        private static string MuxSocketPath
        {
            get { return KOL.I(30806); }
        }
        private static volatile int protocolVersion = 1;
        private static volatile int tagCounter = 0;
        private AppleSocket connection;
        private int timeout = 0x4e20;
        private int currentTag;
        private bool connected;

        public MuxConnection(EndPoint endPoint, int timeout)
        {
            this.connection = new AppleSocket(endPoint);
            this.timeout = timeout;
        }

        public MuxConnection(int timeout) : this(GetDefaultEndPoint(), timeout)
        {
        }

        public MuxConnection() : this(DefaultTimeout)
        {
        }

        private static EndPoint GetDefaultEndPoint()
        {
            if (JEN.LL)
            {
                return new IPEndPoint(LoopbackAddress, MuxPort);
            }
            return new UnixEndPoint(MuxSocketPath);
        }

        ~MuxConnection()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
        }

        public void Close()
        {
            this.connected = false;
            if (this.connection != null)
            {
                this.connection.Close();
            }
        }

        public bool Open()
        {
            this.Close();
            bool flag = this.connection.Connect();
            this.currentTag = ++tagCounter;
            return flag;
        }

        public DBL Connect(int deviceId, int port)
        {
            DBL result = DBL.LL;
            if (this.Open())
            {
                while (this.Z(deviceId, port))
                {
                    CRX plist;
                    bool received = this.ReceiveResult(out result, out plist);
                    this.connected = received && (result == DBL.WL);
                    if (received)
                    {
                        break;
                    }
                    if ((result != DBL.OL) || (ProtocolVersion != 1))
                    {
                        JKN.I(string.Format(KOL.I(29517), result), MKN.Error);
                        break;
                    }
                    ProtocolVersion = 0;
                }
            }
            else
            {
                result = DBL.Z;
            }
            return result;
        }

        public bool ReceiveResult(out DBL result, out CRX plist)
        {
            plist = null;
            WBL header;
            byte[] payload;
            int length;
            result = this.I(out header, out payload, out plist, out length);
            if (result == DBL.LL)
            {
                if (header.ml == LBL.I)
                {
                    if (header.DL != this.currentTag)
                    {
                        JKN.I(string.Format(KOL.I(29576), header.DL, this.currentTag), MKN.Warning);
                    }
                    result = (DBL) BitConverter.ToInt32(payload, 0);
                    return true;
                }
                if (header.ml == LBL.VL)
                {
                    result = DBL.WL;
                    if (plist == null)
                    {
                        plist = CRX.FromData(payload, 0, payload.Length, DMX.Xml);
                    }
                    return true;
                }
            }
            return false;
        }

        public bool SendHeader(LBL messageType, int tag, int payloadLength)
        {
            WBL header = new WBL();
            WIL.I(ref header);
            int num = Marshal.SizeOf(header);
            header.I = num + payloadLength;
            header.Z = protocolVersion;
            header.ml = messageType;
            header.DL = tag;
            return this.I(header);
        }

        public bool Send(LBL messageType, int tag, IntPtr data, int length)
        {
            bool flag = this.SendHeader(messageType, tag, length);
            if ((flag && (data != IntPtr.Zero)) && (length > 0))
            {
                flag = this.connection.FixSizeSend(data, length) == length;
            }
            return flag;
        }

        public bool Send(LBL messageType, int tag, byte[] data, int offset, int length)
        {
            bool flag = this.SendHeader(messageType, tag, length);
            if ((flag && (data != null)) && (length > 0))
            {
                flag = this.connection.FixSizeSend(data, offset, length) == length;
            }
            return flag;
        }

        public bool SendPlist(int tag, CRX plist)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                plist.Save(stream, DMX.Xml);
                byte[] buffer = stream.GetBuffer();
                return this.Send(LBL.VL, tag, buffer, 0, (int) stream.Length);
            }
        }

        public WBL CreateHeader(LBL messageType, int tag, int payloadLength)
        {
            WBL header = new WBL();
            WIL.I(ref header);
            header.ml = LBL.Z;
            header.DL = tag;
            header.I = Marshal.SizeOf(header) + payloadLength;
            header.Z = protocolVersion;
            return header;
        }

        private static void TranslatePlistMessage(ref WBL header, ref byte[] payload, out CRX plist)
        {
            plist = null;
            if (header.ml != LBL.VL)
            {
                return;
            }
            plist = CRX.FromData(payload, 0, payload.Length, DMX.Xml);
            FRX dictionary = DIL.I(plist.Root);
            string messageType = string.Empty;
            if (dictionary != null)
            {
                messageType = dictionary.TryGetValue(KOL.I(29799), string.Empty);
            }
            if (messageType == null)
            {
                return;
            }
            if (messageType == KOL.I(29822))
            {
                header.ml = LBL.I;
                int number = dictionary.TryGetValue(KOL.I(29869), 0);
                payload = BitConverter.GetBytes(number);
                header.I = Marshal.SizeOf(header) + Marshal.SizeOf(typeof(int));
            }
            else if (messageType == KOL.I(29835))
            {
                FRX properties = DIL.I(dictionary[KOL.I(29882)]);
                if (properties != null)
                {
                    OBL deviceInfo = CreateDeviceInfo(properties);
                    payload = SEN.I(deviceInfo);
                    header.I = Marshal.SizeOf(header) + Marshal.SizeOf(typeof(OBL));
                    header.ml = LBL.LL;
                }
            }
            else if (messageType == KOL.I(29852))
            {
                int deviceId = dictionary.TryGetValue(KOL.I(29903), 0);
                payload = BitConverter.GetBytes(deviceId);
                header.I = Marshal.SizeOf(header) + payload.Length;
                header.ml = LBL.WL;
            }
        }

        public static OBL CreateDeviceInfo(FRX properties)
        {
            OBL deviceInfo = new OBL();
            CNL.I(ref deviceInfo);
            deviceInfo.I = properties.TryGetValue(KOL.I(29903), 0);
            deviceInfo.mo = (ushort) properties.TryGetValue(KOL.I(29920), 0);
            deviceInfo.mq = (int) properties.TryGetValue(KOL.I(29939), 0L);
            deviceInfo.mp = properties.TryGetValue(KOL.I(9160), string.Empty);
            return deviceInfo;
        }

        public bool SendListDevices()
        {
            CRX request = CreateRequest(KOL.I(29996));
            return this.SendPlist(this.currentTag, request);
        }

        public bool SendListListeners()
        {
            CRX request = CreateRequest(KOL.I(30019));
            return this.SendPlist(this.currentTag, request);
        }

        public bool SendReadBuid()
        {
            CRX request = CreateRequest(KOL.I(30040));
            return this.SendPlist(this.currentTag, request);
        }

        public bool SendPairRecordRequest(int tag, string messageType, string pairRecordId, byte[] data)
        {
            CRX request = CreateRequest(messageType);
            FRX dictionary = request.ContentDict;
            dictionary[KOL.I(30057)] = pairRecordId;
            if (data != null)
            {
                dictionary[KOL.I(30082)] = data;
            }
            return this.SendPlist(tag, request);
        }

        public bool ReadBuid(out string buid)
        {
            bool flag = false;
            buid = string.Empty;
            if (this.Open())
            {
                if (!this.SendReadBuid())
                {
                    JKN.I(KOL.I(30111), MKN.Error);
                }
                else
                {
                    DBL result;
                    CRX plist;
                    flag = this.ReceiveResult(out result, out plist) && (result == DBL.WL);
                    if (flag)
                    {
                        buid = plist.ContentDict.TryGetValue(KOL.I(30174), string.Empty);
                    }
                }
                this.Close();
            }
            return flag;
        }

        public bool ReadPairRecord(string pairRecordId, out byte[] data)
        {
            bool flag = false;
            data = null;
            if (this.Open())
            {
                if (!this.SendPairRecordRequest(this.currentTag, KOL.I(30183), pairRecordId, BPL.I))
                {
                    JKN.I(KOL.I(30212), MKN.Error);
                }
                else
                {
                    DBL result;
                    CRX plist;
                    flag = this.ReceiveResult(out result, out plist) && (result == DBL.WL);
                    if (flag)
                    {
                        data = plist.ContentDict.TryGetValue(KOL.I(30082), BPL.I);
                    }
                }
                this.Close();
            }
            return flag;
        }

        public bool SavePairRecord(string pairRecordId, byte[] data)
        {
            bool flag = false;
            if (this.Open())
            {
                if (!this.SendPairRecordRequest(this.currentTag, KOL.I(30287), pairRecordId, data))
                {
                    JKN.I(KOL.I(30316), MKN.Error);
                }
                else
                {
                    DBL result;
                    CRX plist;
                    flag = this.ReceiveResult(out result, out plist) && (result == DBL.WL);
                }
                this.Close();
            }
            return flag;
        }

        public bool DeletePairRecord(string pairRecordId)
        {
            bool flag = false;
            if (this.Open())
            {
                if (!this.SendPairRecordRequest(this.currentTag, KOL.I(30391), pairRecordId, BPL.I))
                {
                    JKN.I(KOL.I(30424), MKN.Error);
                }
                else
                {
                    DBL result;
                    CRX plist;
                    flag = this.ReceiveResult(out result, out plist) && (result == DBL.WL);
                    if (!flag)
                    {
                        JKN.I(KOL.I(30503), MKN.Error);
                    }
                }
                this.Close();
            }
            return flag;
        }

        private static CRX CreateRequest(string messageType)
        {
            FRX dictionary = new FRX();
            CRX request = new CRX(dictionary);
            string clientVersion = (JEN.OL && !JEN.BL) ? KOL.I(30572) : KOL.I(30599);
            dictionary[KOL.I(30622)] = clientVersion;
            dictionary[KOL.I(29799)] = messageType;
            dictionary[KOL.I(30661)] = KOL.I(30678);
            dictionary[KOL.I(30711)] = KOL.I(30728);
            dictionary[KOL.I(30741)] = 3;
            return request;
        }

        public bool Listen()
        {
            bool flag = false;
            if (ProtocolVersion == 1)
            {
                CRX request = CreateRequest(KOL.I(30776));
                request.ContentDict[KOL.I(30789)] = 1;
                flag = this.SendPlist(this.currentTag, request);
            }
            else
            {
                flag = this.Send(LBL.DL, this.currentTag, IntPtr.Zero, 0);
            }
            return flag;
        }

        public bool IsConnected
        {
            get
            {
                return (this.connection != null) && this.connection.Connected && this.connected;
            }
        }

        public AppleSocket DetachedConnection
        {
            get
            {
                AppleSocket detached = this.connection;
                this.connection = KNL.I;
                return detached;
            }
        }

        public int Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        public AppleSocket Connection
        {
            get
            {
                return this.connection;
            }
        }

        internal static int ProtocolVersion
        {
            get
            {
                return protocolVersion;
            }
            set
            {
                protocolVersion = value;
            }
        }
    }
}
