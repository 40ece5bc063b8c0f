/*
 * Keeps the connection settings of one session (host name, session port, optional tunnel port and
 * endpoint) and raises its lifecycle events. The Connect overloads only record these settings and
 * open no socket. ChangeSessionPort rewrites the port and then notifies PortChanged subscribers.
 * Every event keeps its delegate in a private field that is updated by a lock-free
 * compare-and-swap loop, and each protected On method reads that field once before invoking it.
 * HasStarted, HasEnded and PortChanged are posted through SynchronizeObject when one is set, while
 * Stopped, Abort and Error run on the caller's thread.
 */
namespace A {
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.IO;

    internal class JR : IDisposable {
        /// <summary>
        /// Prefix for the IDs built by GetID; the counter value follows it.
        /// </summary>
        public const string SessionPrefix = "session";

        protected string hostName;
        protected int sessionPort;
        protected int tunnelPort;
        /// <summary>
        /// Null after the host-name overload of Connect; when it is set, ChangeSessionPort also
        /// updates its Port.
        /// </summary>
        protected IPEndPoint remoteEndPoint;
        /// <summary>
        /// Read by Connected but never assigned in this class.
        /// </summary>
        protected bool connected;
        /// <summary>
        /// Counts the IDs handed out by GetID; it starts at zero, so the first ID ends in 1.
        /// </summary>
        protected int sessionCounter;
        /// <summary>
        /// When non-null, HasStarted, HasEnded and PortChanged are queued to this object with
        /// BeginInvoke instead of being called directly.
        /// </summary>
        protected ISynchronizeInvoke synchronizeObject;
        private EventHandler hasStartedHandler;
        private EventHandler hasEndedHandler;
        private MR errorHandler;
        private EventHandler stoppedHandler;
        private ErrorEventHandler abortHandler;
        private IR portChangedHandler;

        public JR() {}

        /// <summary>
        /// The finalizer passes false, so an override must not touch other managed objects on this
        /// path.
        /// </summary>
        ~JR() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            // The finalizer is skipped once Dispose has run, so Dispose(false) does not follow a
            // completed Dispose(true).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here. An override is the place to free resources, and disposing tells it
        /// whether managed objects may still be touched.
        /// </summary>
        protected virtual void Dispose(bool disposing) {}

        public void Connect(IPEndPoint remoteDevice) {
            this.remoteEndPoint = remoteDevice;
            // The host name is set to the loopback address string rather than the address of
            // remoteDevice; only the port is taken from it.
            this.hostName = IPAddress.Loopback.ToString();
            this.sessionPort = remoteDevice.Port;
        }

        public void Connect(string hostname, int serverPort) {
            // Clearing the endpoint means a later ChangeSessionPort changes only sessionPort.
            this.remoteEndPoint = null;
            this.hostName = hostname;
            this.sessionPort = serverPort;
        }

        public void Connect(JR lockedSocket, int serverPort, int tunnelPort) {
            // This copies the reference, so both instances share one IPEndPoint object, and a
            // ChangeSessionPort on either instance changes the Port seen by both.
            this.remoteEndPoint = lockedSocket.remoteEndPoint;
            this.hostName = lockedSocket.hostName;
            this.sessionPort = serverPort;
            this.tunnelPort = tunnelPort;
        }

        /// <summary>
        /// Always returns true. For example, with an endpoint on port 5000, calling this with 6000
        /// sets sessionPort and the endpoint's Port to 6000, then raises PortChanged with 6000.
        /// </summary>
        public bool ChangeSessionPort(int sessionPort) {
            this.sessionPort = sessionPort;
            if (this.remoteEndPoint != null) {
                this.remoteEndPoint.Port = sessionPort;
            }
            this.OnPortChanged(sessionPort);
            return true;
        }

        internal void PostErrorMessage(string errorMessage, RR type) {
            this.OnError(errorMessage, type);
        }

        protected void OnError(string errorMessage, RR type) {
            // Copying the field to a local means a concurrent unsubscribe cannot null it between
            // the check and the call.
            MR handler = this.errorHandler;
            if (handler != null) {
                handler(errorMessage, type);
            }
        }

        public string GetID() {
            // Increments before formatting: a counter at 0 yields "session1", and the next call
            // yields "session2".
            sessionCounter++;
            return string.Format("{0}{1}", SessionPrefix, sessionCounter);
        }

        public bool Connected => this.connected;

        public ISynchronizeInvoke SynchronizeObject {
            get { return this.synchronizeObject; }
            set { this.synchronizeObject = value; }
        }

        public int SessionPort => this.sessionPort;

        public int TunnelPort => this.tunnelPort;

        public event EventHandler HasStarted {
            add {
                EventHandler handler = this.hasStartedHandler;
                EventHandler replacement;
                // Retries until CompareExchange finds the field unchanged since it was read, so a
                // subscription added by another thread at the same time is not lost; every
                // accessor below uses the same loop.
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.hasStartedHandler, (EventHandler)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                EventHandler handler = this.hasStartedHandler;
                EventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.hasStartedHandler, (EventHandler)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        public event EventHandler HasEnded {
            add {
                EventHandler handler = this.hasEndedHandler;
                EventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.hasEndedHandler, (EventHandler)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                EventHandler handler = this.hasEndedHandler;
                EventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.hasEndedHandler, (EventHandler)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        public event MR Error {
            add {
                MR handler = this.errorHandler;
                MR replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.errorHandler, (MR)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                MR handler = this.errorHandler;
                MR replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.errorHandler, (MR)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        public event EventHandler Stopped {
            add {
                EventHandler handler = this.stoppedHandler;
                EventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.stoppedHandler, (EventHandler)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                EventHandler handler = this.stoppedHandler;
                EventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.stoppedHandler, (EventHandler)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        public event ErrorEventHandler Abort {
            add {
                ErrorEventHandler handler = this.abortHandler;
                ErrorEventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.abortHandler, (ErrorEventHandler)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                ErrorEventHandler handler = this.abortHandler;
                ErrorEventHandler replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.abortHandler, (ErrorEventHandler)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        public event IR PortChanged {
            add {
                IR handler = this.portChangedHandler;
                IR replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.portChangedHandler, (IR)Delegate.Combine(replacement, value), handler)) != replacement);
            }
            remove {
                IR handler = this.portChangedHandler;
                IR replacement;
                do {
                    replacement = handler;
                } while ((handler = System.Threading.Interlocked.CompareExchange(ref this.portChangedHandler, (IR)Delegate.Remove(replacement, value), handler)) != replacement);
            }
        }

        protected virtual void OnStarted(EventArgs e) {
            EventHandler handler = this.hasStartedHandler;
            if (handler != null) {
                if (this.synchronizeObject != null) {
                    // BeginInvoke queues the call and returns without waiting, so the handlers may
                    // run after OnStarted has returned.
                    this.synchronizeObject.BeginInvoke(handler, new object[] { this, e });
                } else {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Raises the Stopped subscribers synchronously, with no marshalling through
        /// SynchronizeObject.
        /// </summary>
        protected virtual void OnStopped(EventArgs e) {
            EventHandler handler = this.stoppedHandler;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the HasEnded subscribers, marshalled to SynchronizeObject when one is set.
        /// </summary>
        protected virtual void OnEnded(EventArgs e) {
            EventHandler handler = this.hasEndedHandler;
            if (handler != null) {
                if (this.synchronizeObject != null) {
                    this.synchronizeObject.BeginInvoke(handler, new object[] { this, e });
                } else {
                    handler(this, e);
                }
            }
        }

        protected virtual void OnAbort(ErrorEventArgs e) {
            // A non-null exception is first reported through Error with RR.Exception and its
            // message, and then the Abort subscribers get the same arguments; with no exception,
            // only Abort fires.
            Exception exception = e.GetException();
            if (exception != null) {
                this.OnError(exception.Message, RR.Exception);
            }
            ErrorEventHandler handler = this.abortHandler;
            if (handler != null) {
                handler(this, e);
            }
        }

        protected virtual void OnPortChanged(int newPort) {
            IR handler = this.portChangedHandler;
            if (handler != null) {
                if (this.synchronizeObject != null) {
                    // The new port is boxed into the argument array. As in OnStarted, the handler
                    // runs asynchronously through the synchronizing object.
                    this.synchronizeObject.BeginInvoke(handler, new object[] { this, newPort });
                } else {
                    handler(this, newPort);
                }
            }
        }
    }
}
