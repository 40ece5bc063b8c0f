namespace A
{
    /// <summary>Joins three strings (the parts of a reformatted phone number).</summary>
    internal static class HCN
    {
        internal static string I(string a, string b, string c) { return string.Concat(a, b, c); }
    }
}
