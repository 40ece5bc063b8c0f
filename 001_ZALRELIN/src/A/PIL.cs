namespace A
{
    /// <summary>Null sentinel: a closed socket (SocketConnection).</summary>
    internal sealed class PIL
    {
        internal static System.Net.Sockets.Socket I = null;
    }
}
