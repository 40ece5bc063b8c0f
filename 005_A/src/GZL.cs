using System;
using System.Collections;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The file categories of a backup file (HZ): the backup keeps no list of them, so there are
    /// none to load (EN is 0) and none can be made.
    /// </summary>
    internal class GZL : UJP
    {
        private CRL device;
        private Categories categories = new Categories();

        public GZL(CRL device)
        {
            this.device = device;
        }

        public QAP HZ
        {
            get { return categories; }
        }

        public int EN
        {
            get { return 0; }
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            return new VJN(true, completed, state);
        }

        public XJN LL(SyncCompletedHandler completed, object state)
        {
            return new VJN(true, completed, state);
        }

        public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
        {
            return new VJN(true, completed, state);
        }

        public EIN SyncState
        {
            get { return EIN.Completed; }
        }

        public int SyncVersion
        {
            get { return 0; }
        }

        public KIN DL
        {
            get { return KIN.Component; }
        }

        public UIN WL
        {
            get { return UIN.I; }
        }

        public string[] JW
        {
            get { return new string[0]; }
        }

        public JXP AW
        {
            get { return null; }
        }

        public NNP TW
        {
            get { return NNP.I; }
        }

        private class Categories : QAP
        {
            public LAP Z(string name, HNP kind)
            {
                throw new NotSupportedException();
            }

            public LAP UQ(string name)
            {
                return null;
            }

            public LAP RG
            {
                get { return null; }
            }

            public void Clear()
            {
            }

            public bool UI(LAP item)
            {
                return false;
            }

            public void RemoveAt(int index)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            public LAP this[int index]
            {
                get { throw new ArgumentOutOfRangeException("index"); }
            }

            public int Count
            {
                get { return 0; }
            }

            public bool IsSynchronized
            {
                get { return false; }
            }

            public object SyncRoot
            {
                get { return this; }
            }

            public void CopyTo(Array array, int index)
            {
            }

            public IEnumerator GetEnumerator()
            {
                return new object[0].GetEnumerator();
            }
        }
    }
}
