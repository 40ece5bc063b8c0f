using System;
using System.Collections;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The counts of what a backup file holds, taken from its lists as they are loaded now:
    /// contacts (EJ), messages (KJ), applications (CJ), photos (UJ: the photos of its albums),
    /// music (HI) and call logs (LA). What the backup keeps no list of (multimedia messages,
    /// video, calendar events, other and extra counts, media) stays unknown.
    /// </summary>
    internal class JZL : NTP
    {
        private CRL device;

        public JZL(CRL device)
        {
            this.device = device;
        }

        public ITP EJ { get { return new Count(() => ((AML)device.BW).EJ.Count); } }
        public ITP KJ { get { return new Count(() => ((PZL)device.TL).UR); } }
        public ITP FJ { get { return new AZL(); } }
        public ITP CJ { get { return new Count(() => ((XRL)device.JL).OA.Count); } }
        public ITP UJ { get { return new Count(Photos); } }
        public ITP HI { get { return new Count(() => ((ZAL)device.ZL).HI.Count); } }
        public ITP DA { get { return new AZL(); } }
        public ITP LA { get { return new Count(() => ((NML)device.KL).TB.Count); } }
        public ITP KQ { get { return new AZL(); } }
        public ITP DX { get { return new AZL(); } }
        public ITP KS { get { return new AZL(); } }
        public ITP WA { get { return new AZL(); } }

        private int Photos()
        {
            int count = 0;
            foreach (object album in (IEnumerable)((EAL)device.HL).HZ)
            {
                count += LKL.I(album).IG.Count;
            }
            return count;
        }

        public XJN I(SyncCompletedHandler completed, object state)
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

        private class Count : ITP
        {
            private readonly int count;

            public Count(Func<int> count)
            {
                this.count = count();
            }

            public int Z
            {
                get { return count; }
            }

            public long I
            {
                get { return 0L; }
            }

            public bool WL
            {
                get { return false; }
            }
        }
    }
}
