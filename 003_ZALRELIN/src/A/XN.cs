namespace A
{
    using System;
    using System.Drawing;
    using ZALRELIN.Device;

    /// <summary>
    /// A video folder on the phone (LAP), written from its callers: the video service PN (JU) and
    /// its folder list RN create it for a path, a category and flags; its videos (IG) are the list
    /// MN of IN; IN reads its category and path, ZN its videos.
    /// </summary>
    internal class XN : XKQ<XN.FolderData>, LAP
    {
        private PN owner;
        private MN videos;

        public XN(PN owner, string path, HNP category, BNP flags)
        {
            this.owner = owner;
            videos = new MN(this);
            base.QT.Path = path;
            base.QT.Title = NKN.I(path);
            base.QT.Category = category;
            base.QT.Flags = flags;
        }

        public PN JU
        {
            get { return owner; }
        }

        public MN IG
        {
            get { return videos; }
        }

        WAP LAP.IG
        {
            get { return videos; }
        }

        public string TL
        {
            get { return base.QT.Path; }
        }

        public string Title
        {
            get { return base.QT.Title; }
            set { base.QT.Title = value; }
        }

        public HNP Category
        {
            get { return base.QT.Category; }
        }

        public BNP GL
        {
            get { return base.QT.Flags; }
        }

        object RJP.NL
        {
            get { return base.QT.Path; }
        }

        public XJN FL(GDN target, Size size, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A folder sends nothing of its own: its videos carry their changes (PN.LL sends them).
        /// </summary>
        public XJN LL(SyncItemCompletedHandler completed, object state)
        {
            return null;
        }

        internal class FolderData : NKQ
        {
            public string Path;
            public string Title;
            public HNP Category;
            public BNP Flags;
        }
    }
}
