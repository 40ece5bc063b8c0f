namespace A
{
    /// <summary>
    /// One attribute of a binary XML element: namespace and name (string indices), raw string
    /// value and typed value.
    /// </summary>
    public class CK
    {
        public int Namespace;
        public int Name;
        public int RawValue;
        public int Type;
        public int Data;

        internal static CK I(KF reader)
        {
            CK attribute = new CK();
            attribute.Namespace = reader.et();
            attribute.Name = reader.et();
            attribute.RawValue = reader.et();
            reader.es();
            reader.er();
            attribute.Type = reader.er();
            attribute.Data = reader.et();
            return attribute;
        }
    }
}
