namespace A
{
    /// <summary>
    /// The BlackBerry device over one backup file (.ipd or .bbb): JW reads the backup (GNW), VW
    /// is that open backup (OB its path, from which ANW takes the device's name), BW the contacts
    /// with their groups and accounts (LXW), AW the device information (ANW), HL the media the
    /// backup lists (WSW). Written from its callers, which reach it through these members only.
    /// </summary>
    internal class CPW
    {
        private readonly GNW reader;
        private readonly LXW contacts;
        private ANW information;
        private readonly WSW media;

        public CPW(string path)
        {
            this.reader = new GNW(this, path);
            this.contacts = new LXW(this);
            this.media = new WSW(this);
        }

        public GNW JW
        {
            get { return this.reader; }
        }

        public GNW VW
        {
            get { return this.reader; }
        }

        public LXW BW
        {
            get { return this.contacts; }
        }

        public ANW AW
        {
            // Made when first asked for: its properties are named from the hidden table CNW.
            get { return this.information ?? (this.information = new ANW(this)); }
        }

        public WSW HL
        {
            get { return this.media; }
        }
    }
}
