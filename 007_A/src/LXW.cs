using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The contacts of a BlackBerry backup (CPW.BW): the contacts FXW, the groups CXW and the
    /// accounts that FXW registers when it loads (in memory, as 028's account list ILI holds
    /// them). JU is the device whose reader the lists read from. Written from its callers, as
    /// 005's contacts manager AML is.
    /// </summary>
    internal class LXW : WRP
    {
        private readonly CPW device;
        private readonly FXW contacts;
        private readonly CXW groups;
        private readonly ILI accounts;

        public LXW(CPW device)
        {
            this.device = device;
            this.contacts = new FXW(this);
            this.groups = new CXW(this);
            this.accounts = new ILI(null);
        }

        public CPW JU
        {
            get { return this.device; }
        }

        public SRP EJ
        {
            get { return this.contacts; }
        }

        public XRP BO
        {
            get { return this.groups; }
        }

        public NRP CT
        {
            get { return this.accounts; }
        }

        public BRP UT
        {
            get { return null; }
        }

        public IRP FB
        {
            get { return IRP.All; }
        }

        public XJN I(SyncCompletedHandler handler, object state)
        {
            return this.contacts.I(handler, state);
        }

        public EIN SyncState
        {
            get { return this.contacts.SyncState; }
        }

        public int SyncVersion
        {
            get { return this.contacts.AU; }
        }

        public KIN DL
        {
            get { return KIN.DL; }
        }
    }
}
