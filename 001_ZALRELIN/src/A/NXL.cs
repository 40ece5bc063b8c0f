namespace A
{
    /// <summary>Null sentinel: a closed stream (SocketConnection).</summary>
    internal sealed class NXL
    {
        internal static System.IO.Stream I = null;
    }
}
