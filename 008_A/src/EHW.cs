namespace A
{
    internal sealed class EHW
    {
        /// <summary>The empty public key token.</summary>
        internal static byte[] I = new byte[0];
    }
}
