namespace A
{
    /// <summary>Null sentinel: a detached socket connection (MuxConnection).</summary>
    internal sealed class KNL
    {
        internal static SocketConnection I = null;
    }
}
