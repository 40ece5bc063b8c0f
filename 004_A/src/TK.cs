namespace A
{
    /// <summary>
    /// The data types of a resource value.
    /// </summary>
    public static class TK
    {
        public enum AK
        {
            Null = 0,
            Reference = 1,
            Attribute = 2,
            String = 3,
            Float = 4,
            Dimension = 5,
            Fraction = 6,
            IntDec = 16,
            IntHex = 17,
            IntBoolean = 18,
            IntColorArgb8 = 28,
            IntColorRgb8 = 29,
            IntColorArgb4 = 30,
            IntColorRgb4 = 31,
        }
    }
}
