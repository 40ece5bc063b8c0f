namespace A
{
    /// <summary>
    /// The tags EDO splits an artwork file name by to find its correlation id: the names it
    /// takes are 13 characters, "F" + id + "_" + number + ".ithmb" (e.g. F1060_1.ithmb), and the
    /// id is the piece between the two tags.
    /// </summary>
    internal static class ConstNC
    {
        public const string F1_TAG_KEY = "F";
        public const string DOUBLE_TAG_KEY = "_";
    }
}
