namespace A
{
    /// <summary>
    /// The value as a decimal, or null when it is no decimal (OMX tells the float kinds apart by it).
    /// </summary>
    internal static class VAX
    {
        internal static decimal? I(object value)
        {
            return value as decimal?;
        }
    }
}
