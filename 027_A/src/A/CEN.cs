namespace A
{
    /// <summary>
    /// Phone number comparison under the name the contact lookups call; PhoneNumberUtils is the
    /// readable copy and does the work. WL = compare (strict or loose).
    /// </summary>
    public static class CEN
    {
        public static bool WL(string number, string match, bool useStrictComparation) { return PhoneNumberUtils.compare(number, match, useStrictComparation); }
    }
}
