namespace A
{
    /// <summary>
    /// 007's hidden string table: its strings were read from an encrypted resource of the shipped
    /// library, which is absent and is not made; no decoder is written, so every lookup fails
    /// plainly (as 006's PQW does through OQW).
    /// </summary>
    internal sealed class CNW
    {
        internal static string I(int offset)
        {
            throw new System.NotSupportedException("hidden string table CNW: resource absent");
        }
    }
}
