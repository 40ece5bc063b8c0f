namespace A
{
    using System;
    using System.Threading;

    /// <summary>
    /// Base of every task (KMN): the IAsyncResult part. I is the lock, y the user state, w the
    /// completed flag, v the wait handle (made on first request, signalled on completion).
    /// </summary>
    public abstract class VMN : IAsyncResult, IDisposable
    {
        internal readonly object I = new object();
        internal object y;
        internal volatile bool w;
        internal ManualResetEvent v;

        /// <summary>
        /// The lock object, as YMN names it.
        /// </summary>
        protected object AW
        {
            get { return I; }
        }

        public object AsyncState
        {
            get { return y; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return w; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (I)
                {
                    if (v == null)
                        v = new ManualResetEvent(w);
                    return v;
                }
            }
        }

        public void Dispose()
        {
            Z(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Z(bool disposing)
        {
            if (disposing)
            {
                lock (I)
                {
                    if (v != null)
                    {
                        v.Close();
                        v = null;
                    }
                }
            }
        }
    }
}
