using System;

namespace A
{
    /// <summary>
    /// This is the class corresponding to a thread instruction.
    /// </summary>
    internal class MBO : System.IAsyncResult, RBO
    {

        #region Private fields

        private object[] args;
        private object result;
        private System.Delegate method;
        private System.AsyncCallback callback;
        private object state;
        private bool completed;
        protected System.Threading.ManualResetEvent uo = new System.Threading.ManualResetEvent(false);
        private object sync = new object();
        #endregion

        #region Constructors
        public MBO(System.Delegate method, object[] args, object state, System.AsyncCallback callback)
        {
            this.AsyncState = state;
            this.method = method;
            this.args = args;
            this.callback = callback;

        }
        public MBO(System.Delegate method, object[] args, object state)
            : this(method, args, state, null)
        {

        }
        #endregion
        #region Methods
        /// <summary>
        /// Runs the delegate and then the callback. The wait handle is set in finally, so EndInvoke
        /// also wakes when the delegate throws. In that case IsCompleted stays false and YV stays
        /// null.
        /// </summary>
        public void KW()
        {
            try
            {
                // DynamicInvoke wraps any exception from the target in TargetInvocationException.
                this.result = this.method.DynamicInvoke(this.args);
                this.IsCompleted = true;
                if (this.callback != null)
                {
                    this.callback(this);
                }
            }
            finally
            {
                this.uo.Set();
            }
        }
        #endregion

        #region IAsyncResult member
        public object AsyncState
        {
            get
            {
                return this.state;


            }
            protected set
            {
                this.state = value;
            }

        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                return this.uo;
            }

        }

        public bool CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (this.sync)
                {
                    return this.completed;
                }
            }

            protected internal set
            {
                lock (this.sync)
                {
                    this.completed = value;
                }
            }
        }
        #endregion

        #region Properties
        public object YV
        {
            get
            {
                return this.result;
            }
        }
        #endregion
    }
}
