using System;

namespace A
{
    /// <summary>
    /// GUID helpers of the iOS code: I = the GUID as upper-case text with hyphens (the form of
    /// the lockdown system BUID), Z = its 16 bytes.
    /// </summary>
    public static class CYN
    {
        public static string I(Guid value) { return value.ToString("D").ToUpperInvariant(); }

        public static byte[] Z(Guid value) { return value.ToByteArray(); }
    }
}
