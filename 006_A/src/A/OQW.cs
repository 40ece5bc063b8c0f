namespace A
{
    /// <summary>
    /// The unpacker of 006's hidden string table (PQW's resource): the resource is absent and no
    /// decoder is written, so reading it fails plainly.
    /// </summary>
    internal sealed class OQW
    {
        internal static byte[] I(long tag, System.IO.Stream input)
        {
            throw new System.NotSupportedException("hidden string table PQW: resource absent");
        }
    }
}
