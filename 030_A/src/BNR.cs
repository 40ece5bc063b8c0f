/*
 * Gets an object from RIR.I, passing VRR.DW, null, 1 and VRR.PW, stores what WYR.I returns for it,
 * and forwards every NRR member to that stored object. A nonzero result code makes the constructor
 * throw MIR with the text from LYR.I(1) and that code, so no BNR exists without its inner object.
 */
namespace A
{
    public class BNR : NRR
    {
        private NRR inner;

        public BNR()
        {
            object instance;
            int hresult = RIR.I(VRR.DW, null, 1, VRR.PW, out instance);
            if (hresult == 0)
            {
                this.inner = WYR.I(instance);
            }
            else
            {
                throw new MIR(LYR.I(1), hresult);
            }
        }

        public void I(NMR value)
        {
            this.inner.I(value);
        }

        public NMR Z()
        {
            return this.inner.Z();
        }

        public ORR DL()
        {
            return this.inner.DL();
        }

        public PRR LL()
        {
            return this.inner.LL();
        }

        public SRR WL()
        {
            return this.inner.WL();
        }

        public XRR QL()
        {
            return this.inner.QL();
        }
    }
}
