using System.Net.Sockets;

namespace A
{
    /// <summary>Clears a socket information structure before it is filled.</summary>
    internal static class XUN
    {
        internal static void I(ref SocketInformation info) { info = default(SocketInformation); }
    }
}
