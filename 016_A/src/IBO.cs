using System;

namespace A
{
    /// <summary>
    /// This is the helper class corresponding to multithread.
    /// </summary>
    internal class IBO : System.ComponentModel.ISynchronizeInvoke, System.IDisposable
    {
        #region	 Classes
        private class Worker : System.IDisposable
        {
            #region Private fields
            private System.Threading.Thread thread;
            private System.Threading.ApartmentState apartment;
            private bool stopped;
            private object stateLock;
            protected System.Threading.AutoResetEvent signal;
            private System.Collections.Queue queue;
            private IBO owner;
            private bool usePool;
            private object syncObject;
            #endregion
            #region Constructors
            /// <summary>
            /// With autoStart false, as IBO passes it, nothing runs until LL() or a pooled Push
            /// starts the worker. A null syncObject is replaced with a private lock object.
            /// </summary>
            public Worker(IBO owner, System.Threading.ApartmentState apartment, bool autoStart, bool usePool, object syncObject)
            {
                this.stateLock = new object();
                this.owner = owner;
                this.stopped = true;
                this.syncObject = syncObject;
                if (syncObject == null)
                {
                    this.syncObject = new object();
                }
                this.thread = null;
                this.signal = new System.Threading.AutoResetEvent(false);
                this.queue = new System.Collections.Queue();
                this.apartment = apartment;
                this.usePool = usePool;
                if (!usePool)
                {
                    if (autoStart)
                    {
                        this.Start();
                    }
                }
            }
            #endregion
            #region Destructor
            ~Worker()
            {
                this.Dispose(false);
            }
            #endregion
            #region IDisposable member
            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
            #endregion
            #region Protected functions
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.Stop();
                }
            }
            #endregion
            #region Methods
            public void Start()
            {
                if (!this.usePool)
                {
                    this.Stopped = false;
                    if (this.thread == null)
                    {
                        this.CreateThread();
                    }
                    // Thread.Start can be called only once per Thread object. A second Start on a
                    // thread that has already run throws, because the thread field is never reset.
                    this.thread.Start();
                }
                else
                {
                    bool queued = System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.Run));
                }
            }
            /// <summary>
            /// On a dedicated thread this sets the flag, wakes the thread and joins it, then closes
            /// the signal. A later Push on this worker would then call Set on a closed handle. In
            /// pool mode it only sets the flag, and the current pass returns at its next check.
            /// </summary>
            public void Stop()
            {
                if (!this.usePool)
                {
                    if (this.thread == null || !this.thread.IsAlive)
                    {
                        return;
                    }
                    this.Stopped = true;

                    bool signaled = this.signal.Set();
                    this.thread.Join();
                    if (this.signal != null)
                    {
                        this.signal.Close();
                    }
                }
                else
                {
                    this.Stopped = true;
                }
            }
            #endregion
            #region Private functions
            private void CreateThread()
            {
                this.thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.Run));
                this.thread.IsBackground = true;
                this.thread.SetApartmentState(this.apartment);
                this.thread.Name = UBO.I(70288);
            }

            /// <summary>
            /// Worker loop body. The queue lock is held only while dequeuing, so Push can add items
            /// while an item runs. Each item runs under syncObject, so all work shared through
            /// SyncObject is serialised.
            /// </summary>
            public void Run(object state)
            {
                while (!this.Stopped)
                {
                    while (!this.IsEmpty)
                    {
                        if (this.Stopped)
                        {
                            return;
                        }
                        RBO item = null;
                        lock (this.queue.SyncRoot)
                        {
                            item = ((RBO)this.queue.Dequeue());
                        }
                        lock (this.syncObject)
                        {
                            if (item != null)
                            {
                                XBO args = new XBO(item);
                                this.owner.DL(args);
                                if (!args.I)
                                {
                                    item.KW();
                                }
                            }
                        }
                        // QueueEmptied is raised after each item that leaves the queue empty. An
                        // item pushed during that callback is picked up by the outer loop on the
                        // next pass.
                        if (this.IsEmpty)
                        {
                            this.owner.Z(System.EventArgs.Empty);
                        }
                    }
                    // A pooled worker ends its pass and marks itself stopped, so the next Push
                    // queues a new pool work item. A dedicated thread blocks on the signal until
                    // Push or Stop sets it.
                    if (this.usePool)
                    {
                        this.Stopped = true;
                    }
                    else
                    {
                        // AutoResetEvent keeps one pending Set. A Push that happens between the
                        // IsEmpty check and this wait is therefore not lost.
                        bool signaled = this.signal.WaitOne();
                    }
                }

            } 
            #endregion
            #region Public functions
            public void Push(RBO item)
            {
                lock (this.queue.SyncRoot)
                {
                    this.queue.Enqueue(item);
                }
                // In pool mode the first Push after a pass starts a new pool run. It returns early
                // because that run drains the queue without waiting on the signal.
                if (this.usePool)
                {
                    if (this.Stopped)
                    {
                        this.Stopped = false;
                        this.Start();
                        return;

                    }
                }
                bool signaled = this.signal.Set();
            }
            /// <summary>
            /// Rebuilds the queue without the given item and swaps it in, all under the old queue's
            /// SyncRoot. Every matching entry is removed, not just the first. The method returns
            /// false when the item is not queued.
            /// </summary>
            public bool Remove(RBO item)
            {
                lock (this.queue.SyncRoot)
                {
                    if (!this.queue.Contains(item))
                    {
                        return false;
                    }
                    else
                    {
                        bool removed = false;
                        System.Collections.Queue remaining = new System.Collections.Queue();
                        while (this.queue.Count > 0)
                        {
                            object current = this.queue.Dequeue();
                            if (current != item)
                            {
                                remaining.Enqueue(current);
                            }
                            else
                            {
                                removed = true;
                            }
                        }
                        // The new queue has its own SyncRoot. Code that locked the old queue's
                        // SyncRoot no longer excludes code that locks the new one.
                        this.queue = remaining;
                        return removed;
                    }
                }
            }
            #endregion
            #region Properties
            private bool Stopped
            {
                get
                {
                    lock (this.stateLock)
                    {
                        return this.stopped;
                    }
                }
                set
                {
                    lock (this.stateLock)
                    {
                        this.stopped = value;
                    }
                }
            }

            public bool IsEmpty
            {
                get
                {
                    lock (this.queue.SyncRoot)
                    {
                        if (this.queue.Count > 0)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            public bool IsRunning
            {
                get
                {
                    if (this.usePool || (this.thread != null && this.thread.IsAlive))
                    {
                        return true;
                    }
                    return false;
                }
            }
            public int ThreadId
            {
                get
                {
                    return this.thread.ManagedThreadId;
                }
            }
            public object SyncObject
            {
                get
                {
                    return this.syncObject;
                }
            }

            #endregion

        }
        #endregion

        #region	 Private fields
        private Worker worker;
        
        private bool disposed;

        private System.EventHandler queueEmptied;
        private SBO beforeExecute;
        #endregion

        #region Constructors
        /// <summary>
        /// The worker is created without starting. Callers must call LL() before pushed items are
        /// processed on a dedicated thread.
        /// </summary>
        public IBO(System.Threading.ApartmentState apartment, bool usePool, object syncObject)
        {
            this.worker = new Worker(this, apartment, false, usePool, syncObject);
        }
        #endregion
        #region Destructor
        ~IBO()
        {
            this.I(false);
        }
        #endregion
        #region	IDisposable member
        public void Dispose()
        {
            this.I(true);
            this.worker.Dispose();
            System.GC.SuppressFinalize(this);
            this.disposed = true;
        }
        #endregion
        #region Protected functions
        protected virtual void I(bool disposing)
        {
        }
        #endregion
        #region	 Methods
        public void LL()
        {
            if (!this.worker.IsRunning)
            {
                this.worker.Start();
            }
        }
        public void LL(RBO item)
        {
            this.worker.Push(item);
        }
        public bool yr(RBO item)
        {
            return this.worker.Remove(item);

        }
        /// <summary>
        /// Wraps the delegate in an MBO and queues it like any other item. The returned
        /// IAsyncResult is signalled once the worker has run it.
        /// </summary>
        public System.IAsyncResult LL(System.Delegate method, object[] args, System.AsyncCallback callback, object state)
        {
            MBO invocation = new MBO(method, args, state, callback);
            this.worker.Push(invocation);
            return invocation;
        }
        #endregion
        #region ISynchronizedInvoke member

        public System.IAsyncResult BeginInvoke(System.Delegate method, object[] args)
        {
            return this.LL(method, args, null, null);
        }
        /// <summary>
        /// Blocks until the worker has run the invocation, then returns the delegate's return
        /// value. This never returns if the worker is not running or the item was cancelled by
        /// BeforeExecute.
        /// </summary>
        public object EndInvoke(System.IAsyncResult result)
        {
            bool signaled = result.AsyncWaitHandle.WaitOne();
            MBO invocation = ((MBO)result);
            return invocation.YV;
        }
        /// <summary>
        /// Called from the worker thread itself, this waits on an item that sits behind the current
        /// one, so it blocks forever.
        /// </summary>
        public object Invoke(System.Delegate method, object[] args)
        {
            System.IAsyncResult result = this.BeginInvoke(method, args);
            return this.EndInvoke(result);
        }
        public bool InvokeRequired
        {
            get
            {
                // ReferenceEquals on two boxed ints always compares separate boxes, so this
                // returns false for any thread.
                return object.ReferenceEquals(System.Threading.Thread.CurrentThread.ManagedThreadId, this.worker.ThreadId);

            }
        }
        #endregion

        #region Public properties
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        public bool WL
        {
            get
            {
                return this.worker.IsEmpty;
            }
        }

        public bool QL
        {
            get
            {
                return this.worker.IsRunning;
            }
        }
        public object SyncObject
        {
            get
            {
                return this.worker.SyncObject;
            }
        }
        #endregion

        #region Protected functions
        protected virtual void Z(System.EventArgs e)
        {
            System.EventHandler handler = this.queueEmptied;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void DL(XBO e)
        {
            SBO handler = this.beforeExecute;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// The add and remove accessors update the delegate lock-free. They retry CompareExchange
        /// until no other thread has replaced the field in between.
        /// </summary>
        public event EventHandler QueueEmptied
        {
            add
            {
                System.EventHandler current = this.queueEmptied;
                System.EventHandler previous;
                do
                {
                    previous = current;

                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.queueEmptied, (System.EventHandler)System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != previous);

            }
            remove
            {
                System.EventHandler current = this.queueEmptied;
                System.EventHandler previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.queueEmptied, (System.EventHandler)System.Delegate.Remove(previous, value), previous);
                }
                while ((object)current != previous);
            }
        }

        public event SBO BeforeExecute
        {
            add
            {
                SBO current = this.beforeExecute;
                SBO previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<SBO>(ref this.beforeExecute, (SBO)System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                SBO current = this.beforeExecute;
                SBO previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange<SBO>(ref this.beforeExecute, (SBO)System.Delegate.Remove(previous, value), previous);

                }
                while ((object)current != previous);
            }
        }
        #endregion
    }
}
