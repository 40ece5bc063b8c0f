/*
 * Wraps a COM-backed EAW. Its path comes from PAW.I, LL returns ZAW views over the source's
 * streams that share one lock, and disposal releases the source through XJW.
 */
namespace A
{
    public class OAW : DTW, GAW, EAW
    {
        private EAW source;
        private readonly object syncRoot = new object();
        public OAW(EAW source) : base(PAW.I(source))
        {
            this.source = source;
        }

        protected override void I(bool disposing)
        {
            XJW.I(source);
            base.I(disposing);
        }

        public System.Runtime.InteropServices.ComTypes.IStream LL(int size)
        {
            return new ZAW(source.LL(size), this.syncRoot, true);
        }
    }
}
