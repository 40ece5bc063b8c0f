namespace A
{
    /// <summary>
    /// None is 0, so default(InsertMode) means no insertion.
    /// </summary>
    public enum InsertMode
    {
        None = 0,

        Before,

        After,
    }

    public enum ValidationError
    {
        None = 0,

        NullNode,

        NoOwnerDocument,

        DocumentElement,

        EmptyName,

        InvalidNode,

        LineError,

        EmptyArgument,

        EmptyProperty,

        EmptyMetadata,

        TooManyChildren,
    }

    public interface IValueReceiver
    {
        void Receive(object value);
    }

    /// <summary>
    /// None and Empty share the value 0. LowMask keeps the low four bits and HighMask the high
    /// four; for example, 0x32 &amp; LowMask is 0x02 and 0x32 &amp; HighMask is 0x30.
    /// </summary>
    internal enum ValueTag : byte
    {
        None = 0,
        Empty = 0,
        Value01 = 0x01,
        Value02 = 0x02,
        Value03 = 0x03,
        Value04 = 0x04,
        Value08 = 0x08,
        Value09 = 0x09,
        LowMask = 0x0f,
        Value10 = 0x10,
        Value20 = 0x20,
        Value30 = 0x30,
        Value40 = 0x40,
        Value50 = 0x50,
        Value60 = 0x60,
        Value70 = 0x70,
        Value80 = 0x80,
        ValueA0 = 0xa0,
        ValueC0 = 0xc0,
        ValueD0 = 0xd0,
        HighMask = 0xf0,

        // The binary property-list names of these markers, as Core/Serializer.cs calls them
        // (it knows this enum as MarkerType): the low nibble is a size code or a constant, the
        // high nibble the object type.
        Len2 = Value01,
        Len4 = Value02,
        Len8 = Value03,
        Len16 = Value04,
        False = Value08,
        True = Value09,
        Int = Value10,
        Real = Value20,
        Date = Value30,
        Data = Value40,
        AsciiString = Value50,
        UnicodeString = Value60,
        Reserved = Value70,
        Uid = Value80,
        Array = ValueA0,
        Set = ValueC0,
        Dictionary = ValueD0,
    }
}
