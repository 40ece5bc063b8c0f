/*
 * Provides a completion handle for an asynchronous operation that can be reached by reference from
 * other application domains. The wait event is created only when it is first requested and is
 * released by Dispose. Completion is recorded in the internal isCompleted field, which both
 * IsCompleted and the event's initial state read.
 */
using System;
using System.Threading;

namespace ActiveSync {
    /// <summary>Base async result that can be used across application domains.</summary>
    public class MarshalledAsyncResult : MarshalByRefObject, IAsyncResult, IDisposable {
        internal ManualResetEvent waitHandle;
        internal bool isCompleted;
        private readonly bool completedSynchronously;
        protected object asyncState;
        internal object lockObject = new object();

        public MarshalledAsyncResult() {
        }

        ~MarshalledAsyncResult() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // The field is cleared before Close, so a later read of CompletionEvent builds a
                // fresh event instead of returning a closed one.
                ManualResetEvent handle = waitHandle;
                if (handle != null) {
                    waitHandle = null;
                    handle.Close();
                }
            }
        }

        /// <summary>
        /// Returning null gives the remoting proxy an unlimited lease, so the object is not
        /// disconnected while a caller in another domain still waits on it.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        WaitHandle IAsyncResult.AsyncWaitHandle {
            get {
                return CompletionEvent;
            }
        }

        public EventWaitHandle CompletionEvent {
            get {
                // Double-checked under lockObject so that concurrent first callers share a single
                // event. If the operation has already completed, the new event is set at once so a
                // late waiter does not block.
                if (waitHandle == null) {
                    lock (lockObject) {
                        if (waitHandle == null) {
                            waitHandle = new ManualResetEvent(false);
                            if (isCompleted) {
                                waitHandle.Set();
                            }
                        }
                    }
                }
                return waitHandle;
            }
        }

        public bool CompletedSynchronously {
            get {
                return isCompleted && completedSynchronously;
            }
        }

        public bool RunsSynchronously {
            get {
                return completedSynchronously;
            }
        }

        public bool IsCompleted {
            get {
                return isCompleted;
            }
        }

        public object AsyncState {
            get {
                return asyncState;
            }
        }

        public object UserState {
            get {
                return asyncState;
            }
        }

        public object SyncRoot {
            get {
                return lockObject;
            }
        }
    }
}
