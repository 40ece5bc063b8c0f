using System.Runtime.InteropServices.ComTypes;
namespace A
{
    /// <summary>
    /// Read entry over an existing COM stream; ownsStream decides whether dispose releases it.
    /// </summary>
    public class TAW : DTW, EAW
    {
        private IStream stream;
        private bool ownsStream;
        private readonly object syncRoot = new object();
        public TAW(IStream ptr, string path, bool ownsStream) : base(path)
        {
            this.stream = ptr;
            this.ownsStream = ownsStream;
        }
        protected override void I(bool disposing)
        {
            IStream current = this.stream;
            if (current != null)
            {
                // The field is cleared before release, so a second dispose does nothing.
                this.stream = BHW.I;
                if (this.ownsStream)
                {
                    XJW.I(current);
                }
            }
        }
        public IStream LL(int min)
        {
            // Returned wrappers do not own the stream and must not outlive this entry.
            return new ZAW(this.stream, this.syncRoot, false);
        }
        public override long VL
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG sTATSTG;
                // Flag 1 asks Stat to omit the name, so no name string needs freeing.
                this.stream.Stat(out sTATSTG, 1);
                return sTATSTG.cbSize;
            }
        }
        public override bool OL
        {
            get
            {
                return this.stream != null && this.stream != BHW.I;
            }
        }
        public override bool PL
        {
            get
            {
                return true;
            }
        }
    }
}
