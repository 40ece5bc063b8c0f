namespace A
{
    /// <summary>String equality by value (URI schemes, file names, digits of phone numbers).</summary>
    internal static class RFN
    {
        internal static bool I(string a, string b) { return a == b; }
    }
}
