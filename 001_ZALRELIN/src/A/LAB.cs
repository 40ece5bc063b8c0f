namespace A
{
    using System.Text;

    public struct LAB
    {
        private uint code;

        public LAB(uint code)
        {
            this.code = code;
        }

        public uint I =>
            this.code;

        public string ErrorString =>
            IAB.I(IAB.EB(this.code), false);

        public string Z =>
            IAB.I(IAB.GB(this.code), false);

        public string AB =>
            IAB.I(IAB.FB(this.code), false);

        public string BB
        {
            get
            {
                byte[] buffer = new byte[0x400];
                buffer.Initialize();
                IAB.I(this.code, buffer, buffer.Length);
                int length = 0;
                while (length < buffer.Length)
                {
                    if (buffer[length] == 0)
                    {
                        break;
                    }
                    length++;
                }
                return Encoding.ASCII.GetString(buffer, 0, length);
            }
        }
    }
}
