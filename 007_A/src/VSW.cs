using System;

using ZALRELIN.Device;

namespace A
{
    internal class VSW : XKQ<VSW.BSW>, AJP, JNP, JJP, RJP
    {
        public class BSW : NKQ
        {
            public int I;

            public int Z;

            /// <summary>
            /// 名称
            /// </summary>
            public System.String af;
        }

        QSW owner;

        OSW items;

        /// <summary>
        /// Starts as Path; the title constructor adds TitleSet, and SetFrom resets it to no bits.
        /// </summary>
        BNP flags = BNP.Path;

        /// <summary>
        /// SetFrom runs first and sets flags to 0, then the index is written into the record.
        /// </summary>
        public VSW(QSW owner, System.Int32 index, HSW source)
        {
            this.SetFrom(source);
            base.QT.Z = index;
            this.items = new OSW(this);
            this.owner = owner;
        }

        /// <summary>
        /// Leaves the id at 0; SetId can set it afterwards.
        /// </summary>
        public VSW(QSW owner, System.Int32 index, System.String title)
        {
            flags |= BNP.TitleSet;
            base.QT = new BSW() { Z = index, af = title };
            this.items = new OSW(this);
            this.owner = owner;
        }

        internal void SetFrom(HSW source)
        {
            this.flags = 0;
            base.QT.I = source.I;
            base.QT.af = source.Z;
        }

        internal void SetId(System.Int32 id)
        {
            base.QT.I = id;
        }

        /// <summary>
        /// Clears only the TitleSet bit.
        /// </summary>
        internal void ClearTitleSet()
        {
            this.flags &= ~BNP.TitleSet;
        }

        object RJP.NL
        {
            get { return base.QT.I; }
        }

        #region AJP 成员

        public System.Int32 NL
        {
            get { return base.QT.I; }
        }

        #endregion

        #region AJP 成员
        /// <summary>
        /// Boxes the same index that IH returns.
        /// </summary>
        object AJP.IH
        {
            get { return base.QT.Z; }
        }

        public System.Int32 IH
        {
            get { return base.QT.Z; }
        }

        #endregion

        #region AJP 成员

        public String Title
        {
            get { return base.QT.af; }
            set { base.QT.af = value; }

        }

        #endregion

        #region AJP 成员

        /// <summary>
        /// Always returns Playlist, whatever the record holds.
        /// </summary>
        public HNP Category
        {
            get { return HNP.Playlist; }
        }

        #endregion

        #region AJP 成员

        ZJP AJP.IG
        {
            get { return this.items; }
        }

        public OSW IG
        {
            get { return this.items; }
        }

        #endregion

        #region AJP 成员

        public BNP GL
        {
            get { return this.flags; }
        }

        #endregion

        public QSW JU
        {
            get { return this.owner; }
        }

        #region AJP 成员

        public XJN LL(SyncItemCompletedHandler itemCompleted, object state)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region AJP 成员

        public XJN FL(GDN options, System.Drawing.Size size, SyncCompletedHandler completed, object state)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region AJP 成员

        /// <summary>
        /// Always reports Outlook as the source.
        /// </summary>
        public TJP RH
        {
            get { return TJP.Outlook; }
        }

        #endregion

        #region AJP 成员

        public object MH
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }
}
