using System.IO;

namespace A
{
    /// <summary>
    /// Copies from readable sources (KDN) to targets, and names a source.
    /// </summary>
    [YYN]
    public static class IDN
    {
        /// <summary>
        /// A job copying the source into the target; both are opened when the job runs and closed
        /// when it ends.
        /// </summary>
        public static YMN I(KDN source, GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return new TargetCopy(source, target, completed, state);
        }

        /// <summary>
        /// A job copying the source into an open stream; the source is opened when the job runs.
        /// </summary>
        public static YMN I(KDN source, Stream destination)
        {
            return new StreamCopy(source, destination);
        }

        /// <summary>
        /// Copies the source into the file now; an existing file is kept unless overwrite is set.
        /// </summary>
        public static void I(KDN source, GUX target, bool overwrite)
        {
            if (!overwrite && target.SL)
                return;
            using (Stream output = SDN.DL(target))
            using (Stream input = source.HL(FileOptions.SequentialScan))
                QDN.I(input, output);
        }

        /// <summary>
        /// The source's path.
        /// </summary>
        public static string I(KDN source)
        {
            return source.Z;
        }

        /// <summary>
        /// The source's name.
        /// </summary>
        public static string db(KDN source)
        {
            return source.XL;
        }

        private class TargetCopy : VDN
        {
            private readonly KDN source;

            public TargetCopy(KDN source, GDN target, ZALRELIN.Device.SyncCompletedHandler completed, object state)
                : base(null, target, QDN.bi, completed, state)
            {
                this.source = source;
            }

            protected override bool I(object state)
            {
                using (bl = source.HL(FileOptions.SequentialScan))
                    return base.I(state);
            }
        }

        private class StreamCopy : BDN
        {
            private readonly KDN source;

            public StreamCopy(KDN source, Stream destination)
                : base(null, destination, QDN.bi)
            {
                this.source = source;
            }

            protected override bool I(object state)
            {
                using (bl = source.HL(FileOptions.SequentialScan))
                    return base.I(state);
            }
        }
    }
}
