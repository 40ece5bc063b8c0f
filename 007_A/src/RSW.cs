/*
 * Represents an album folder whose ISW record, held in the inherited QT, stores the id, title,
 * path and category, and whose MSW item list is created in the constructor. Changes to that list
 * are routed to OnChanged, which may commit the album through CG. The album keeps its owning WSW,
 * its path and a flags value outside the record. Thumbnail and sync calls throw
 * NotSupportedException, and the JU event keeps no handlers.
 */
using System;
using System.Drawing;
using System.IO;

using ZALRELIN.Device;

namespace A
{
    internal class RSW : XKQ<RSW.ISW>, RAP, ANP, JNP, RJP, JJP
    {
        private MSW items;

        /// <summary>
        /// An album of the folder at path (NSW.Z makes them): its record holds the id, the folder
        /// name as its title and the category; a change of its items reaches OnChanged.
        /// </summary>
        public RSW(WSW owner, Int32 id, String path, HNP category, BNP flags)
            : base(new ISW())
        {
            this.owner = owner;
            this.path = path;
            this.flags = flags;
            base.QT.BL(id, path, category);
            this.items = new MSW(this);
            this.items.DataChanged += new TKQ(this.OnChanged);
        }

        WSW owner;

        BNP flags;

        string path;

        /// <summary>
        /// Acts only on the Update kind, and only while WY is SaveChanged; other kinds and states
        /// are ignored.
        /// </summary>
        private void OnChanged(object sender, HKQ e)
        {
            switch (e.I)
            {
                // Move, Rename and Update are one change kind (MKQ.DL, an edit committed).
                case MKQ.Update:
                    if (base.WY == RKQ.SaveChanged)
                    {
                        base.CG();
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the id and title from the source, clears all flags and sets the category to
        /// Ringtones whatever the source is.
        /// </summary>
        internal void SetFrom(HSW source)
        {
            base.QT.I = source.I;
            base.QT.ap = source.Z;
            this.flags = 0;
            base.QT.aq = HNP.Ringtones;
        }

        internal void SetId(Int32 id)
        {
            base.QT.I = id;
        }

        internal void ClearTitleSet()
        {
            this.flags &= ~BNP.TitleSet;
        }

        public WSW Owner
        {
            get { return this.owner; }
        }

        public HNP Category
        {
            get { return base.QT.aq; }
        }

        public BNP GL
        {
            get { return this.flags; }
        }

        public MSW IG
        {
            get { return this.items; }
        }

        JAP RAP.IG
        {
            get { return this.items; }
        }

        object RJP.NL
        {
            get { return base.QT.I; }
        }

        #region RAP 成员
        public Int32 NL
        {
            get { return base.QT.I; }
        }

        public String Title
        {
            get { return base.QT.ap; }
            set
            {
                // Assigns only on a change, so setting the same title leaves the record untouched.
                if (base.QT.ap != value)
                {
                    base.QT.ap = value;
                }
            }
        }

        public String TL
        {
            get { return path; }
        }

        public event SyncItemCompletedHandler JU
        {
            // Handlers given to add are dropped, so the event never calls them.
            add { }
            remove { }
        }

        #endregion RAP 成员

        #region RAP 成员

        public XJN FL(GDN options, Size size, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region RAP 成员

        public XJN LL(SyncItemCompletedHandler itemCompleted, object state)
        {
            throw new NotSupportedException();
        }

        #endregion RAP 成员

        public class ISW : NKQ
        {
            public Int32 I;

            public String ap;

            public string Z;

            public HNP aq;

            /// <summary>
            /// Stores the id, path and category. A non-empty path also sets the title to its last
            /// segment, so C:\Media\Ringtones gives Ringtones, while an empty path leaves the title
            /// unset.
            /// </summary>
            public void BL(Int32 id, String path, HNP category)
            {
                this.I = id;
                this.Z = path;
                this.aq = category;

                if (!String.IsNullOrEmpty(path))
                {
                    this.ap = Path.GetFileName(path);
                }
            }
        }
    }
}
