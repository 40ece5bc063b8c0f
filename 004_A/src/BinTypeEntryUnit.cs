namespace A
{
    /// <summary>
    /// A value that names a file of the package ("res/drawable/icon.png").
    /// </summary>
    public class BinTypeEntryUnit : PF
    {
        private string path;

        public BinTypeEntryUnit(int index, string path)
            : base((int)TK.AK.String, index)
        {
            this.path = path;
        }

        /// <summary>The file's path inside the package.</summary>
        public string DL()
        {
            return this.path;
        }

        public override string ToString()
        {
            return this.path;
        }
    }
}
