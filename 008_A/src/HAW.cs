/*
 * Wraps a COM IStream as a named entry and records whether it owns that stream. BL hands out ZAW
 * views that all share this object's syncRoot, so every view serializes on the one underlying
 * stream. Disposal swaps the field to BHW.I, after which OL reports false, and releases the old
 * stream through XJW only when it is owned.
 */
using System.Runtime.InteropServices.ComTypes;
namespace A
{
    public class HAW : DTW, FAW
    {
        private IStream stream;
        private bool ownsStream;
        private readonly object syncRoot = new object();

        public HAW(IStream ptr, string path, bool ownsStream) : base(path)
        {
            this.stream = ptr;
            this.ownsStream = ownsStream;
        }
        protected override void I(bool disposing)
        {
            IStream current = this.stream;
            if (current != null)
            {
                this.stream = BHW.I;
                if (this.ownsStream)
                {
                    XJW.I(current);
                }
            }
        }
        public IStream BL(int min)
        {
            return new ZAW(this.stream, this.syncRoot, false);
        }
        public override long VL
        {
            get
            {
                System.Runtime.InteropServices.ComTypes.STATSTG sTATSTG;
                // Stat flag 1 leaves the name unfilled, so only the size is read back from the
                // stream.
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
