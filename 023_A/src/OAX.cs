namespace A
{
    /// <summary>
    /// The value as a double, or null when it is no double (OMX tells the float kinds apart by it).
    /// </summary>
    internal static class OAX
    {
        internal static double? I(object value)
        {
            return value as double?;
        }
    }
}
