using System;
using System.Net.Sockets;

namespace A
{
    /// <summary>
    /// Socket helpers under the name the connections call; ByteSocket is the readable copy and
    /// does the work. I = FromHandle.
    /// </summary>
    public static class XKN
    {
        public static Socket I(IntPtr handle, AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType, bool overlapped) { return ByteSocket.FromHandle(handle, addressFamily, socketType, protocolType, overlapped); }
    }
}
