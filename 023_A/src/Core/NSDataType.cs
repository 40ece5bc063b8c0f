namespace ZALRELIN.Serialization
{
    /// <summary>
    /// The kind of a property-list value, as NSPropertyList.TypeOf tells it.
    /// </summary>
    public enum NSDataType
    {
        Undefined = 0,
        Null,
        Bool,
        Int,
        Float,
        DateTime,
        Bytes,
        String,
        Array,
        Dictionary,
        Reference,
    }
}
