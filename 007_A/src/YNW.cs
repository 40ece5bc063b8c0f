namespace A
{
    /// <summary>
    /// One table (database) of a .bbb backup as its schema lists it: its id, its record count and
    /// its name, as text the way GNW reads them from the schema's attributes.
    /// </summary>
    internal class YNW
    {
        public string UID;

        public string DataCount;

        public string Description;
    }
}
