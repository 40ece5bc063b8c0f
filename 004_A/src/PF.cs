namespace A
{
    /// <summary>
    /// A plain resource value: its data type (TK.AK) and 32-bit data.
    /// </summary>
    public class PF : XF
    {
        public PF(int type, int data)
        {
            this.Type = type;
            this.Data = data;
        }

        public int Type { get; private set; }

        public int Data { get; private set; }

        public override string ToString()
        {
            return FF.I(this.Type, this.Data);
        }
    }
}
