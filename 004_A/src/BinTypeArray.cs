namespace A
{
    /// <summary>
    /// A string value of the resource table.
    /// </summary>
    public class BinTypeArray : PF
    {
        private string text;

        public BinTypeArray(int index, string text)
            : base((int)TK.AK.String, index)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
