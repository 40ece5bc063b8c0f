namespace A
{
    /// <summary>Helper the obfuscated copy calls: the socket error inside an exception, or null (SocketConnection).</summary>
    internal static class OIL
    {
        internal static System.Net.Sockets.SocketException I(System.Exception exception)
        {
            return exception as System.Net.Sockets.SocketException;
        }
    }
}
