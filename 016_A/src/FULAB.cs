namespace A
{
    /// <summary>
    /// The character classes DLO sorts names by (a lower class sorts first): I Latin letter,
    /// Z CJK ideograph, _ other character above U+00FF, V digit, yG punctuation or symbol. No
    /// file gives the values; they follow the order in which DLO tells the classes apart.
    /// </summary>
    internal enum FULAB
    {
        I,
        Z,
        _,
        V,
        yG
    }
}
