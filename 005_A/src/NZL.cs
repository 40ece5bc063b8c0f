/*
 * Wraps one stored GHL message record, reached as QT through the XKQ<GHL> base, together with its
 * owning IZL thread and an MZL attachment list, and exposes each record field through a property.
 * Every constructor runs the thread-only one first, so the attachment list and the record's
 * ThreadId are set up before any other field is filled. The loading constructor swaps in a record
 * read from storage and rebuilds its attachments as RZL items. SZL.FillThreads uses that form,
 * while XZL.Z uses the blank form and then sets the fields.
 */
using System;

namespace A
{
    #region Class

    internal class NZL : XKQ<GHL>, DTP, UAP, IKQ, XJP, WRN
    {
        IZL thread;
        MZL attachments;

        #region Constructors

        internal NZL(IZL thread)
        {
            this.thread = thread;
            this.attachments = new MZL(this);

            // ThreadId is copied once here, so a later change to the thread's NL does not reach
            // this record.
            this.QT.ThreadId = thread.NL;
        }
        internal NZL(IZL thread, string number, string content, LTP type)
            : this(thread)
        {
            this.QT.Number = number;
            this.QT.Content = content;
            this.QT.SmsType = type;
        }

        /// <summary>
        /// QT is replaced after the chained constructor has run, so the loaded record keeps its own
        /// ThreadId rather than the value copied from thread.NL.
        /// </summary>
        internal NZL(IZL thread, GHL record)
            : this(thread)
        {
            // Replaces the blank record with the loaded one, keeping its time in the stored form.
            this.QT = record;
            this.QT.Time = record.Time;
            if (record.Attachments != null)
            {
                YHL[] array = record.Attachments;
                for (int i = 0; i < array.Length; i++)
                {
                    YHL attachmentRecord = array[i];
                    RZL attachment = new RZL(this, attachmentRecord);
                    this.attachments.ListAdd(attachment);
                    // Each attachment is added to the list first and DH is called on it
                    // afterwards, the same add-then-DH order that SZL.FillThreads uses for threads
                    // and messages.
                    attachment.DH();
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Does no work itself; it hands back a VJN built with false and the caller's handler and
        /// state.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler completed, object state)
        {
            return new VJN(false, completed, state);
        }
        #endregion

        #region DM_MessageItem members

        public int NL
        {
            get
            {
                return this.QT.Id;
            }
            internal set
            {
                this.QT.Id = value;
            }
        }

        public IZL JU
        {
            get
            {
                return this.thread;
            }
        }

        public string CM
        {
            get
            {
                return this.QT.Number;
            }
            set
            {
                this.QT.Number = value;
            }
        }

        public string DJ
        {
            get
            {
                return this.QT.Content;
            }
            set
            {
                this.QT.Content = value;
            }
        }

        public LTP LJ
        {
            get
            {
                return this.QT.SmsType;
            }
            set
            {
                this.QT.SmsType = value;
            }
        }

        /// <summary>
        /// Stored and returned forms differ: the setter saves ZZL.I(value) and the getter returns
        /// ZZL.Z of whatever is stored.
        /// </summary>
        public DateTime WJ
        {
            get
            {
                return ZZL.Z(this.QT.Time);
            }
            set
            {
                this.QT.Time = ZZL.I(value);
            }
        }

        public VTP QJ
        {
            get
            {
                return this.QT.SendState;
            }
            set
            {
                this.QT.SendState = value;
            }
        }

        public string BJ
        {
            get
            {
                return this.QT.ContactId;
            }
            set
            {
                this.QT.ContactId = value;
            }
        }

        /// <summary>
        /// Reads the id live from the thread, unlike the ThreadId copied into the record at
        /// construction, and gives 0 when there is no thread.
        /// </summary>
        public int VJ
        {
            get
            {
                if ((object)this.thread != null)
                {
                    return this.thread.NL;
                }
                return 0;
            }
        }

        public bool OJ
        {
            get
            {
                return this.QT.Locked;
            }
            set
            {
                this.QT.Locked = value;
            }
        }

        public bool PJ
        {
            get
            {
                return this.QT.Read;
            }
            set
            {
                this.QT.Read = value;
            }
        }

        #endregion

        #region IDataTableItem implementation

        /// <summary>
        /// This explicit member and the public XG below return the same MZL instance, typed as QTP
        /// for interface callers and as MZL through the property.
        /// </summary>
        QTP DTP.XG
        {
            get { return this.attachments; }
        }
        #endregion

        public MZL XG
        {
            get { return this.attachments; }
        }

        #region IMessageMedium implementation

        public string UM
        {
            get
            {
                return this.QT.Subject;
            }
            set
            {
                this.QT.Subject = value;
            }
        }
        #endregion
    }
    #endregion
}
