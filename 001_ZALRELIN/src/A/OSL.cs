namespace A
{
    /// <summary>Null sentinel: an absent RSA key (JBL.IsValid).</summary>
    internal sealed class OSL
    {
        internal static System.Security.Cryptography.RSACryptoServiceProvider None = null;
    }
}
