/*
 * Groups queued SyncTask objects into batches and runs each batch through one shared SyncTask
 * whose work handler is ProcessBatch. Enqueue records each task in pending together with the
 * current nesting level. BeginBatch and EndBatch raise and lower that level; only at zero does
 * Commit flush, and otherwise callers receive a deferred placeholder task. A flush moves a
 * snapshot of pending and the placeholder into a Batch and starts the shared task, which raises
 * Executing and Executed around the batch and reports the outcome to every entry. syncLock guards
 * level and task state, pending.SyncRoot guards the queue, and entriesLock guards the executing
 * snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Tasks {
    /// <summary>
    /// Collects synchronization tasks in nested batches and runs them together once the outermost batch ends.
    /// </summary>
    public class SyncScheduler {
        #region Constructor
        public SyncScheduler () {
            pending = new Queue ();
        }
        #endregion  // Constructor

        #region Batches
        /// <summary>
        /// Nesting is counted, not tracked per caller: two calls return 1 then 2, and flushing
        /// waits until matching EndBatch calls bring the level back to 0.
        /// </summary>
        public int BeginBatch () {
            lock (syncLock) {
                batchLevel++;
                return batchLevel;
            }
        }

        /// <summary>
        /// Cancels the shared task and the deferred placeholder, then drops pending entries from
        /// the current level on (see RemoveFromLevel) and leaves one level; nothing is flushed.
        /// </summary>
        public void AbortBatch () {
            SyncTask task = currentSync;
            if (task != null) {
                task.Cancel ();
            }
            task = deferredResult;
            if (task != null) {
                task.Cancel ();
            }
            lock (syncLock) {
                RemoveFromLevel (batchLevel);
                batchLevel--;
            }
        }

        /// <summary>
        /// The public form passes -1, so only the decrement-and-commit path of the private overload
        /// runs.
        /// </summary>
        public IAsyncOperation EndBatch (ZALRELIN.Device.SyncCompletedHandler completed, object userState) {
            return EndBatch (-1, completed, userState);
        }

        /// <summary>
        /// With a level of 0 or more, pending entries from that level on are dropped and batchLevel
        /// is reset to it, throwing if batchLevel is not above it; either way the level is then
        /// decremented and Commit decides whether to flush.
        /// </summary>
        private IAsyncOperation EndBatch (int level, ZALRELIN.Device.SyncCompletedHandler completed, object userState) {
            lock (syncLock) {
                if (level >= 0) {
                    RemoveFromLevel (level);
                    if (batchLevel > level) {
                        batchLevel = level;
                    }
                    else {
                        throw new ArgumentOutOfRangeException (StringResources.Get (1224));
                    }
                }
                batchLevel--;
                return Commit (completed, userState, 0);
            }
        }

        public IAsyncOperation Commit (ZALRELIN.Device.SyncCompletedHandler completed, object userState) {
            return Commit (completed, userState, 0);
        }

        /// <summary>
        /// At level 0 this flushes immediately. Inside a batch it hands out one placeholder
        /// SyncTask, shared by every commit until that task completes. AutoStart is off so the
        /// placeholder waits; OnFlushTimer attaches it to the batch and ProcessBatch completes it
        /// with the shared task.
        /// </summary>
        private IAsyncOperation Commit (ZALRELIN.Device.SyncCompletedHandler completed, object userState, int delay) {
            if (batchLevel == 0) {
                return Flush (completed, userState, delay);
            }
            if (deferredResult == null || deferredResult.IsCompleted) {
                SyncTask task = new SyncTask (completed, userState);
                task.AutoStart = false;
                deferredResult = task;
            }
            return deferredResult;
        }

        /// <summary>
        /// Returns the shared batch task while one exists, otherwise null.
        /// </summary>
        public IAsyncOperation GetCurrentSync (ZALRELIN.Device.SyncCompletedHandler completed, object userState) {
            lock (syncLock) {
                if (currentSync != null) {
                    return currentSync;
                }
            }
            return null;
        }
        #endregion  // Batches

        #region Processing
        /// <summary>
        /// With pending work, a new shared task is created only if none exists or the current one
        /// has already started, so repeated flushes before it starts reuse it. Any earlier timer is
        /// disposed so only one hand-off is scheduled. A positive delay defers OnFlushTimer; zero
        /// runs it inline while syncLock is held.
        /// </summary>
        private IAsyncOperation Flush (ZALRELIN.Device.SyncCompletedHandler completed, object userState, int delay) {
            lock (syncLock) {
                if (pending.Count > 0) {
                    if (currentSync == null || currentSync.IsStarted) {
                        currentSync = new SyncTask (StringResources.Get (1247), new SyncTaskEventHandler (ProcessBatch), null, completed, userState);
                    }
                    Timer timer = flushTimer;
                    if (timer != null) {
                        timer.Dispose ();
                        flushTimer = null;
                    }
                    if (delay > 0) {
                        flushTimer = new Timer (new TimerCallback (OnFlushTimer), currentSync, delay, Timeout.Infinite);
                    }
                    else {
                        OnFlushTimer (currentSync);
                    }
                    return currentSync;
                }
                // With nothing pending, the placeholder is completed with a null result and
                // discarded, and the caller gets an already-started CompletedSyncTask marked
                // successful with empty text.
                if (deferredResult != null) {
                    deferredResult.Complete ((IAsyncOperation)null);
                    deferredResult.Dispose ();
                    deferredResult = null;
                }
                CompletedSyncTask result = new CompletedSyncTask (true, string.Empty, completed, userState);
                result.Start ();
                return result;
            }
        }

        /// <summary>
        /// Moves the pending snapshot and the current placeholder into one Batch and clears both,
        /// so later enqueues and commits start fresh. The shared task is started after this
        /// method's lock block; when this is called inline from Flush, Flush's lock is still held.
        /// </summary>
        private void OnFlushTimer (object state) {
            lock (syncLock) {
                Timer timer = flushTimer;
                if (timer != null) {
                    timer.Dispose ();
                }
                flushTimer = null;
                // Created on the first flush; ProcessBatch locks on it.
                if (batches == null) {
                    batches = new Queue ();
                }
                Queue entries = null;
                lock (pending.SyncRoot) {
                    if (pending.Count > 0) {
                        entries = new Queue (pending);
                        pending.Clear ();
                    }
                }
                if (entries != null) {
                    lock (batches.SyncRoot) {
                        batches.Enqueue (new Batch (entries, deferredResult));
                        deferredResult = null;
                    }
                }
            }
            SyncTask task = (SyncTask)state;
            task.Start ();
        }

        /// <summary>
        /// Each run handles at most one batch. The Executing result becomes the executed flag
        /// passed to every entry, and the return value is that flag ANDed with each entry's
        /// NotifyCompleted result; for example, executed true with one entry returning false gives
        /// false. currentSync is cleared so the next Flush creates a fresh shared task.
        /// </summary>
        private bool ProcessBatch (SyncTask task, object userState) {
            bool result = true;
            Batch batch = null;
            lock (batches.SyncRoot) {
                if (batches.Count > 0) {
                    batch = (Batch)batches.Dequeue ();
                }
            }
            if (batch != null) {
                Queue entries = batch.Entries;
                bool executed = false;
                lock (entriesLock) {
                    // The snapshot is taken before Executing, so handlers and ExecutingTasks
                    // readers see which entries this run covers.
                    executingEntries = entries.ToArray ();
                    executed = OnExecuting (task, userState);
                    result = executed;
                }
                try {
                    while (entries.Count > 0) {
                        Entry entry = (Entry)entries.Dequeue ();
                        result &= entry.Task.NotifyCompleted (executed, task.Status, task.ErrorCode, task.ErrorText, ((ISyncTask)task).UserState);
                    }
                }
                finally {
                    OnExecuted (task, userState);
                    lock (entriesLock) {
                        executingEntries = null;
                    }
                    if (batch.Completion != null) {
                        batch.Completion.Complete (task);
                        batch.Completion.Dispose ();
                        batch.Completion = null;
                    }
                }
            }
            lock (syncLock) {
                currentSync = null;
            }
            return result;
        }

        /// <summary>
        /// With no subscriber the batch counts as executed; otherwise the handler's return value
        /// decides.
        /// </summary>
        private bool OnExecuting (SyncTask task, object userState) {
            bool result = true;
            SyncTaskEventHandler handler = Executing;
            if (handler != null) {
                result = handler (task, userState);
            }
            return result;
        }

        /// <summary>
        /// Returns true when no handler is attached; ProcessBatch does not use the result.
        /// </summary>
        private bool OnExecuted (SyncTask task, object userState) {
            bool result = true;
            SyncTaskEventHandler handler = Executed;
            if (handler != null) {
                result = handler (task, userState);
            }
            return result;
        }
        #endregion  // Processing

        #region Queue
        /// <summary>
        /// Null is ignored. Each entry keeps the batch level at enqueue time for RemoveFromLevel,
        /// and the Canceling subscription lets a canceled task leave the queue.
        /// </summary>
        public void Enqueue (SyncTask task) {
            if (task != null) {
                lock (pending.SyncRoot) {
                    task.MarkQueued ();
                    task.Canceling += new EventHandler (OnTaskCanceling);
                    pending.Enqueue (new Entry (batchLevel, task));
                }
            }
        }

        /// <summary>
        /// Enqueues the task, then arranges an automatic flush. With a SynchronizationContext, one
        /// flush is posted until it runs, and the task's Completed event can trigger it earlier;
        /// the handler is removed before being added, so it is never attached twice. Without a
        /// context, a DelayedCallback built with 500 is created, or the existing one is restarted.
        /// </summary>
        public void Schedule (SyncTask task) {
            Enqueue (task);
            if (task != null) {
                SynchronizationContext context = SynchronizationContext.Current;
                if (context != null) {
                    if (!flushPosted) {
                        ((ISyncTask)task).Completed -= new EventHandler (OnTaskCompleted);
                        ((ISyncTask)task).Completed += new EventHandler (OnTaskCompleted);
                        flushPosted = true;
                        context.Post (new SendOrPostCallback (OnPostedFlush), null);
                    }
                }
                else if (delayedFlush != null) {
                    delayedFlush.Restart ();
                }
                else {
                    flushPosted = true;
                    delayedFlush = new DelayedCallback (500, new WaitCallback (OnPostedFlush), null);
                }
            }
        }

        /// <summary>
        /// Flushes early only while a posted flush is outstanding; OnPostedFlush clears
        /// flushPosted, so a second Completed event does not flush again.
        /// </summary>
        private void OnTaskCompleted (object sender, EventArgs e) {
            if (flushPosted) {
                OnPostedFlush (null);
            }
        }

        /// <summary>
        /// Unlike Schedule, this arranges no automatic flush; the commit follows the batch-level
        /// rules.
        /// </summary>
        public IAsyncOperation EnqueueAndCommit (SyncTask task, ZALRELIN.Device.SyncCompletedHandler completed, object userState) {
            Enqueue (task);
            return Commit (completed, userState, 0);
        }

        /// <summary>
        /// Clears the posted state first so later Schedule calls can post again; inside a batch
        /// nothing is flushed and the entries wait for EndBatch.
        /// </summary>
        private void OnPostedFlush (object state) {
            delayedFlush = null;
            flushPosted = false;
            if (batchLevel == 0) {
                Flush (null, null, 0);
            }
        }

        /// <summary>
        /// A canceled task is removed only while no shared task exists or the current one has not
        /// started; otherwise it stays in pending.
        /// </summary>
        private void OnTaskCanceling (object sender, EventArgs e) {
            if (currentSync == null || !currentSync.IsStarted) {
                SyncTask task = sender as SyncTask;
                if (task != null) {
                    Remove (task);
                }
            }
        }

        /// <summary>
        /// Rebuilds the queue in its original order, dropping every entry for the task, so a task
        /// enqueued twice is removed completely; returns whether any entry matched.
        /// </summary>
        public bool Remove (SyncTask task) {
            bool removed = false;
            lock (pending.SyncRoot) {
                Queue remaining = new Queue ();
                while (pending.Count > 0) {
                    Entry entry = (Entry)pending.Dequeue ();
                    if (entry.Task != task) {
                        remaining.Enqueue (entry);
                    }
                    else {
                        removed = true;
                    }
                }
                while (remaining.Count > 0) {
                    pending.Enqueue (remaining.Dequeue ());
                }
            }
            return removed;
        }

        public void Clear () {
            lock (pending.SyncRoot) {
                pending.Clear ();
            }
        }

        /// <summary>
        /// Keeps leading entries below level and stops at the first entry at or above it,
        /// discarding that entry and everything after; for example, levels [0, 1, 0] with level 1
        /// keep only the first entry.
        /// </summary>
        public void RemoveFromLevel (int level) {
            lock (pending.SyncRoot) {
                object[] entries = pending.ToArray ();
                pending.Clear ();
                foreach (Entry entry in entries) {
                    if (entry.Level < level) {
                        pending.Enqueue (entry);
                    }
                    else {
                        break;
                    }
                }
            }
        }
        #endregion  // Queue

        #region Public properties
        public int PendingCount {
            get {
                lock (pending.SyncRoot) {
                    return pending.Count;
                }
            }
        }

        /// <summary>
        /// True between an outermost BeginBatch and the EndBatch or AbortBatch that brings the
        /// level back to 0.
        /// </summary>
        public bool IsBatching {
            get { return batchLevel > 0; }
        }

        public int ExecutingCount {
            get {
                lock (entriesLock) {
                    object[] entries = executingEntries;
                    if (entries != null) {
                        return entries.Length;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Built from the snapshot ProcessBatch sets, so it is empty outside a batch run.
        /// </summary>
        public SyncTask[] ExecutingTasks {
            get {
                List<SyncTask> tasks = new List<SyncTask> ();
                object[] entries = executingEntries;
                if (entries != null) {
                    foreach (Entry entry in entries) {
                        tasks.Add (entry.Task);
                    }
                }
                return tasks.ToArray ();
            }
        }

        /// <summary>
        /// Walks each executing task and, through IParentTask, all of its descendants, returning
        /// those of type T.
        /// </summary>
        public T[] GetExecutingTasks<T> () where T : class, IAsyncOperation {
            List<T> tasks = new List<T> ();
            object[] entries = executingEntries;
            if (entries != null) {
                foreach (Entry entry in entries) {
                    CollectTasks<T> (entry.Task, tasks);
                }
            }
            return tasks.ToArray ();
        }

        /// <summary>
        /// A task is added before its children, so a task that is both T and a parent contributes
        /// itself and then its matching descendants.
        /// </summary>
        private void CollectTasks<T> (IAsyncOperation task, List<T> tasks) where T : class {
            T item = task as T;
            if (item != null) {
                tasks.Add (item);
            }
            IParentTask parent = task as IParentTask;
            if (parent != null) {
                foreach (IAsyncOperation child in parent.ChildTasks) {
                    CollectTasks<T> (child, tasks);
                }
            }
        }
        #endregion  // Public properties

        #region Events
        public event SyncTaskEventHandler Executing;

        public event SyncTaskEventHandler Executed;
        #endregion  // Events

        #region Nested types
        private class Entry {
            public int Level;
            public SyncTask Task;

            public Entry (int level, SyncTask task) {
                this.Level = level;
                this.Task = task;
            }
        }

        private class Batch {
            public Queue Entries;
            public SyncTask Completion;

            public Batch (Queue entries, SyncTask completion) {
                this.Entries = entries;
                this.Completion = completion;
            }
        }
        #endregion  // Nested types

        #region Private fields
        /// <summary>
        /// Current nesting depth; 0 means commits flush immediately.
        /// </summary>
        private int batchLevel;
        private Queue pending;
        /// <summary>
        /// Batches waiting for the shared task; filled by OnFlushTimer and drained by ProcessBatch.
        /// </summary>
        private Queue batches;
        private object[] executingEntries;
        /// <summary>
        /// Placeholder returned to commits inside a batch; moved into the next Batch at flush time.
        /// </summary>
        private SyncTask deferredResult;
        private Timer flushTimer;
        /// <summary>
        /// Shared task that runs ProcessBatch; cleared when a batch finishes.
        /// </summary>
        private SyncTask currentSync;
        /// <summary>
        /// Set while an automatic flush is posted or delayed, so Schedule posts at most one at a
        /// time.
        /// </summary>
        private bool flushPosted;
        private DelayedCallback delayedFlush;
        private object syncLock = new object ();
        private object entriesLock = new object ();
        #endregion  // Private fields
    }
}
