namespace A
{
    using System.Text;

    public class RAB
    {
        private uint number;

        public RAB(uint number)
        {
            this.number = number;
        }

        public static RAB Current =>
            new RAB(IAB.I());

        public static RAB Expected =>
            new RAB(0x1000201f);

        public uint Major =>
            (this.number & 0xf0000000) >> 0x1c;

        public uint Z =>
            (this.number & 0xff00000) >> 0x14;

        public uint AB =>
            (this.number & 0xff000) >> 12;

        public char? Patch
        {
            get
            {
                uint patch = (this.number & 0xff0) >> 4;
                if (patch == 0)
                {
                    return null;
                }
                return Encoding.ASCII.GetString(new byte[] { (byte) (Encoding.ASCII.GetBytes("A")[0] + (patch - 1)) })[0];
            }
        }

        public PAB Status
        {
            get
            {
                uint status = this.CB;
                if (status == 0)
                {
                    return PAB.I;
                }
                if (status == 15)
                {
                    return PAB.AB;
                }
                return PAB.Z;
            }
        }

        public uint BB =>
            this.number;

        public uint CB =>
            (this.number & 15);

        public override string ToString() =>
            string.Format("{0}.{1}.{2}{3}{4} ({5})", new object[] { this.Major, this.Z, this.AB, this.Patch, this.Status, this.BB });

        public static string I(QAB type) =>
            IAB.zy(IAB.I((int) type));

        public enum PAB
        {
            I = 0,
            Z = 1,
            AB = 2
        }

        public enum QAB
        {
            I = 0,
            Z = 2,
            AB = 3,
            BB = 4,
            CB = 5
        }
    }
}
