namespace A
{
    /// <summary>
    /// Makes the values of one package's entries from their type, data and string.
    /// </summary>
    public class NF
    {
        private PackageDesc package;

        public NF(PackageDesc package)
        {
            this.package = package;
        }

        /// <summary>A plain value; a string that names a file under res/ is a file value.</summary>
        public PF I(int type, int data, string text)
        {
            switch ((TK.AK)type)
            {
                case TK.AK.String:
                    if (text != null && text.StartsWith("res/"))
                    {
                        return new BinTypeEntryUnit(data, text);
                    }
                    return new BinTypeArray(data, text);
                case TK.AK.Reference:
                    return new QF(data);
                default:
                    return new PF(type, data);
            }
        }

        /// <summary>A complex value.</summary>
        public SF I(int parent, EF<int, PF>[] items)
        {
            return new SF(parent, items);
        }
    }
}
