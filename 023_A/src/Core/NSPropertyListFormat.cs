namespace ZALRELIN.Serialization
{
    /// <summary>
    /// The encoding of a property list. On reading, Unknown and Auto both let the content decide.
    /// </summary>
    public enum NSPropertyListFormat
    {
        Unknown = 0,
        Auto,
        Binary,
        Xml,
    }
}
