namespace A
{
    /// <summary>
    /// The header of one entry of a resource type chunk: size, flags and the index of its name
    /// in the package's key strings.
    /// </summary>
    public class FK
    {
        public const short Complex = 0x0001;

        public short Size;
        public short Flags;
        public int Key;

        internal static FK I(KF reader)
        {
            FK entry = new FK();
            entry.Size = reader.es();
            entry.Flags = reader.es();
            entry.Key = reader.et();
            return entry;
        }

        public bool IsComplex
        {
            get { return (this.Flags & Complex) != 0; }
        }
    }
}
