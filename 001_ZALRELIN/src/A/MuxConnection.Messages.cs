namespace A
{
    using System;
    using System.Runtime.InteropServices;
    using CRX = ZALRELIN.Serialization.NSPropertyList;
    using FRX = ZALRELIN.Serialization.NSDictionary;

    /// <summary>
    /// MuxConnection's other half, which no file holds (its callers name it I and Z): the header
    /// sent before every message, one message read with its header (a plist message translated by
    /// TranslatePlistMessage), and the connect request to a port of a device. The names in the
    /// connect plist are those of the usbmuxd protocol.
    /// </summary>
    internal partial class MuxConnection
    {
        private bool I(WBL header)
        {
            byte[] data = SEN.I(header);
            return this.connection.FixSizeSend(data, 0, data.Length) == data.Length;
        }

        /// <summary>
        /// Success when a whole message was read; Z when no header came, DL when its data did not.
        /// tag is the header's tag.
        /// </summary>
        public DBL I(out WBL header, out byte[] payload, out CRX plist, out int tag)
        {
            header = default(WBL);
            payload = null;
            plist = null;
            tag = 0;
            int size = Marshal.SizeOf(typeof(WBL));
            byte[] buffer = new byte[size];
            if (this.connection.FixSizeReceive(buffer, 0, size, this.timeout) != size)
            {
                return DBL.Z;
            }
            header = (WBL)SEN.I(buffer, 0, typeof(WBL));
            tag = header.DL;
            int length = header.I - size;
            payload = new byte[Math.Max(length, 0)];
            if (length > 0 && this.connection.FixSizeReceive(payload, 0, length, this.timeout) != length)
            {
                payload = null;
                return DBL.DL;
            }
            TranslatePlistMessage(ref header, ref payload, out plist);
            return DBL.Success;
        }

        /// <summary>
        /// Asks usbmuxd to connect this socket to a port of a device: a plist under protocol
        /// version 1, the binary request under version 0. The port goes in network byte order.
        /// </summary>
        private bool Z(int deviceId, int port)
        {
            ushort networkPort = (ushort)(((port & 0xff) << 8) | ((port >> 8) & 0xff));
            if (ProtocolVersion == 1)
            {
                CRX request = CreateRequest("Connect");
                FRX dictionary = request.ContentDict;
                dictionary["DeviceID"] = deviceId;
                dictionary["PortNumber"] = (int)networkPort;
                return this.SendPlist(this.currentTag, request);
            }
            byte[] data = new byte[8];
            BitConverter.GetBytes(deviceId).CopyTo(data, 0);
            BitConverter.GetBytes(networkPort).CopyTo(data, 4);
            return this.Send(LBL.Z, this.currentTag, data, 0, data.Length);
        }
    }
}
