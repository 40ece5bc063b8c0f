/*
 * Runs queued AJN tasks with at most poolSize of them active at once. Tasks wait in the pending
 * queue until BL moves them into the running list and starts each one through SB. When a task
 * reports back through TJN.PL, it leaves the running list and BL is called again to fill the freed
 * slot. Z and DL nest a suspend count that blocks dispatch while it is above zero. Queue and list
 * changes happen under syncRoot, and the dispatching flag keeps BL from running inside itself.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    
    
    public class EMN : HJN, TJN {
        
        /// <summary>
        /// Maximum number of tasks started at once. The constructor stores its argument unchecked,
        /// while the OL setter only accepts 1 to 99.
        /// </summary>
        private int poolSize;
        
        private object syncRoot = new object();
        
        /// <summary>
        /// Created lazily by the first enqueue, so readers check it for null before use.
        /// </summary>
        private Queue<AJN> pending;
        
        private List<AJN> running;
        
        /// <summary>
        /// Incremented in BL as each task enters running and decremented in TJN.PL; BL keeps
        /// starting tasks only while it is below poolSize.
        /// </summary>
        private int runningCount;

        /// <summary>
        /// Nesting depth of Z calls; BL refuses to dispatch while it is not zero.
        /// </summary>
        private int suspendCount;
        
        /// <summary>
        /// Set for the duration of a BL pass. Monitor is reentrant, so a call back into BL on the
        /// same thread during the loop sees the flag and returns false instead of running a nested
        /// loop. That can happen through TJN.PL from a task that finishes inside SB, and the outer
        /// loop then uses the freed slot.
        /// </summary>
        private bool dispatching;
        
        public EMN(int poolSize) {
            this.poolSize = poolSize;
        }
        
        /// <summary>
        /// Discards waiting tasks without calling anything on them, then calls DL on each running
        /// task. The running list itself is only shrunk by TJN.PL.
        /// </summary>
        public void I() {
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                if ((this.pending != null)) {
                    if ((this.pending.Count > 0)) {
                        this.pending.Clear();
                    }
                }
                if ((this.running != null)) {
                    foreach (AJN task in this.running) {
                        task.DL();
                    }
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
        }
        
        /// <summary>
        /// Suspends dispatch; each call must be matched by one DL before tasks start again.
        /// </summary>
        public void Z() {
            Interlocked.Increment(ref this.suspendCount);
        }
        
        /// <summary>
        /// Only the call that brings the count to exactly zero dispatches. Example: after Z, Z, the
        /// first DL leaves 1 and returns false, and the second reaches 0 and runs BL. An unmatched
        /// DL drives the count below zero, which also blocks BL until Z brings it back.
        /// </summary>
        public Boolean DL() {
            if ((Interlocked.Decrement(ref this.suspendCount) == 0)) {
                return this.BL(false);
            }
            return false;
        }
        
        /// <summary>
        /// Like I, but leaves the pending queue intact, so waiting tasks still start once slots
        /// free up.
        /// </summary>
        public void SL() {
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                if ((this.running != null)) {
                    foreach (AJN task in this.running) {
                        task.DL();
                    }
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
        }
        
        /// <summary>
        /// Queues a task without starting anything and without a duplicate check. A task whose ZL
        /// is already true, or whose PB(this) returns false, is not queued, and false is returned.
        /// </summary>
        public Boolean LL(AJN task) {
            Boolean queued = false;
            if ((task.ZL == false)) {
                object syncLock = this.syncRoot;
                Monitor.Enter(syncLock);
                try {
                    if (task.PB(this)) {
                        if ((this.pending == null)) {
                            this.pending = new Queue<AJN>();
                        }
                        this.pending.Enqueue(task);
                        queued = true;
                    }
                }
                finally {
                    Monitor.Exit(syncLock);
                }
            }
            return queued;
        }
        
        /// <summary>
        /// Removes every occurrence of task by draining the queue into an array and re-enqueueing
        /// the others in their original order. Example: pending [a, b, a] with task a leaves [b]; 3
        /// &gt; 1, so true is returned. Running tasks are not touched.
        /// </summary>
        public Boolean WL(AJN task) {
            Boolean removed = false;
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                if ((this.pending != null)) {
                    if ((this.pending.Count > 0)) {
                        AJN[] queued = this.pending.ToArray();
                        this.pending.Clear();
                        AJN[] items = queued;
                        for (Int32 index = 0; (index < items.Length); index = (index + 1)) {
                            AJN item = items[index];
                            if ((item != task)) {
                                this.pending.Enqueue(item);
                            }
                        }
                        removed = (queued.Length > this.pending.Count);
                    }
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
            return removed;
        }
        
        /// <summary>
        /// Returns the first task for which match returns true, searching running before pending.
        /// The cast uses as, so match also receives null for tasks that are not T; a null it
        /// accepts is returned the same as no match.
        /// </summary>
        public T SL<T>(Predicate<T> match) where T : class, AJN {
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                if ((this.running != null)) {
                    foreach (AJN task in this.running) {
                        T item = (task as T);
                        if (match(item)) {
                            return item;
                        }
                    }
                }
                if ((this.pending != null)) {
                    foreach (AJN task in this.pending) {
                        T item = (task as T);
                        if (match(item)) {
                            return item;
                        }
                    }
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
            return null;
        }
        
        /// <summary>
        /// Queues the task once, so an instance already queued is not added again, then dispatches
        /// unless suspended. BL runs even when PB rejects the task, so other pending work can still
        /// start. BL is called with false here, so its result and this return value are false.
        /// </summary>
        public Boolean QL(AJN task) {
            Boolean started = false;
            if ((task.ZL == false)) {
                object syncLock = this.syncRoot;
                Monitor.Enter(syncLock);
                try {
                    if (task.PB(this)) {
                        if ((this.pending == null)) {
                            this.pending = new Queue<AJN>();
                        }
                        if (((task != null) 
                                    && this.pending.Contains(task) == false)) {
                            this.pending.Enqueue(task);
                        }
                    }
                    if ((this.suspendCount == 0)) {
                        started = this.BL(false);
                    }
                }
                finally {
                    Monitor.Exit(syncLock);
                }
            }
            return started;
        }
        
        /// <summary>
        /// Starts pending tasks until poolSize are running or the queue is empty. Example: with
        /// poolSize 3, one running and five pending, it starts two and leaves three queued. result
        /// becomes true only on a synchronous pass in which SB returns true.
        /// </summary>
        public Boolean BL(Boolean synchronous) {
            Boolean result = false;
            if ((this.dispatching 
                        || (this.suspendCount != 0))) {
                return false;
            }
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                this.dispatching = true;
                try {
                    if ((this.running == null)) {
                        this.running = new List<AJN>();
                    }
                    // Synchronous starting is honoured only for a pool of one.
                    synchronous = (synchronous 
                                && (this.poolSize == 1));
                    while ((this.runningCount < this.poolSize)) {
                        AJN task = null;
                        if (((this.pending != null) 
                                    && (this.pending.Count > 0))) {
                            task = this.pending.Dequeue();
                        }
                        else {
                            break;
                        }
                        // A dequeued task that is already ZL is dropped: it takes no slot and is
                        // never started.
                        if (((task != null) 
                                    && (task.ZL == false))) {
                            this.running.Add(task);
                            Interlocked.Increment(ref this.runningCount);
                            if (task.SB(this, synchronous)) {
                                if (synchronous) {
                                    result = true;
                                }
                            }
                        }
                    }
                }
                finally {
                    this.dispatching = false;
                }
            }
            finally {
                Monitor.Exit(syncLock);
            }
            return result;
        }
        
        /// <summary>
        /// Frees the task's slot under the lock, then calls BL after releasing it to start the next
        /// pending task. The decrement happens even if task was not in running.
        /// </summary>
        void TJN.PL(AJN task) {
            object syncLock = this.syncRoot;
            Monitor.Enter(syncLock);
            try {
                if ((this.running != null)) {
                    this.running.Remove(task);
                }
                Interlocked.Decrement(ref this.runningCount);
            }
            finally {
                Monitor.Exit(syncLock);
            }
            this.BL(false);
        }
        
        public Int32 OL {
            get {
                return this.poolSize;
            }
            // Accepts 1 to 99 only. A change triggers BL, so a larger pool starts waiting tasks at
            // once. Shrinking stops no running task; it only keeps BL from starting more until
            // runningCount falls below the new size.
            set {
                if (((value <= 0) 
                            || (value >= 100))) {
                    throw new ArgumentOutOfRangeException("PoolSize");
                }
                if ((value != this.poolSize)) {
                    Interlocked.Exchange(ref this.poolSize, value);
                    this.BL(false);
                }
            }
        }
        
        /// <summary>
        /// Read without the lock, so the value may already be stale when used.
        /// </summary>
        public Int32 d_ {
            get {
                return this.runningCount;
            }
        }
    }
}
