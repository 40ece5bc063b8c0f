using System;
using System.Diagnostics;
using ZALRELIN.Device;

namespace ActiveSync {
    /// <summary>Wrapper implements basic asynchronous execution and management.</summary>
    public sealed class SynchronousAsyncServiceTaskWrapper
    {
        private SyncStates syncState;
        private int syncVersion;
        private SyncStartCancelStrategy cancelStrategy;
        private InteropAsyncResult activeTask;
        private OnAsyncServiceTask service;

        /// <summary>Object guarding the state of the wrapper.</summary>
        private readonly object syncObject = new object();

        /// <summary>Create a wrapper.</summary>
        /// <param name="service">The method that starts the service.</param>
        public SynchronousAsyncServiceTaskWrapper(OnAsyncServiceTask service) {
            // A new wrapper starts out unsynced at version 0 and has no active task.
            cancelStrategy = SyncStartCancelStrategy.FinishCurrentSync;    // default
            this.service   = service;
        }

        /// <summary>Create a wrapper.</summary>
        /// <param name="strategy">Strategy to be used to handle overlapping service requests.</param>
        /// <param name="service">The method that starts the service.</param>
        public SynchronousAsyncServiceTaskWrapper(SyncStartCancelStrategy strategy, 
                                                  OnAsyncServiceTask service) {
            this.cancelStrategy = strategy;
            this.service        = service;
        }

      /// <summary>Start a service.</summary>
      /// <param name="startMode">Whether the started task is run at once.</param>
      /// <param name="selectStrategy">Whether a start is skipped when the requested version is already synced.</param>
      /// <param name="maxVersionToCancel">Version that, when already synced, makes the start return at once</param>
      /// <param name="onCompleted">Routine to be called when service completes.</param>
      /// <param name="userState">Data to be passed to the service routine </param>
        public InteropAsyncResult StartTask(SyncStartMode startMode, SyncStartCancelSelector selectStrategy, int maxVersionToCancel, 
                                            SyncCompletedHandler onCompleted, object userState) {
            Trace.Assert(service != null);

            lock( syncObject ) {
                if( selectStrategy == SyncStartCancelSelector.IfSynced || selectStrategy == SyncStartCancelSelector.IfSyncedVersion ) {
                    // A negative version never skips. The version must equal the synced one
                    // exactly, so an older or newer value starts or joins a sync.
                    if( syncState == SyncStates.Synced && maxVersionToCancel >= 0 && maxVersionToCancel == syncVersion ) {
                        CompletedSyncResult completed = new CompletedSyncResult(true, onCompleted, userState);
                        // In the deferred mode the completed result is returned unstarted, and
                        // starting it is left to the caller.
                        if( startMode == SyncStartMode.Immediate ) {
                            completed.Start();
                        }
                        return completed;
                    }
                }

                // a sync is running already: follow it instead of starting another
                if( syncState == SyncStates.Syncing && activeTask != null ) {
                    AsyncTaskResult follower = AsyncTaskResult.Follow<InteropAsyncResult>(String.Empty,
                        new FollowCallback<InteropAsyncResult>(OnFollow), activeTask, onCompleted, userState);
                    follower.Start();
                    return follower;
                }

                // Runs under the lock, so the service routine must not block on anything that
                // needs this wrapper's lock.
                InteropAsyncResult task = service(startMode, selectStrategy, onCompleted, userState);
                if( task != null ) {
                    // The completion handler is attached and the fields are set before the task is
                    // started, so a task that finishes at once still clears activeTask, and its
                    // completed state is not overwritten with Syncing.
                    task.Completed += new SyncCompletedHandler(OnTaskCompleted);
                    activeTask = task;
                    syncState = SyncStates.Syncing;
                    // A queued task is started whatever the start mode; a task that has not
                    // started is started only in Immediate mode.
                    if( (startMode == SyncStartMode.Immediate && task.RunState == TaskRunState.NotStarted) || task.RunState == TaskRunState.Queued ) {
                        IStartableTask startable = task as IStartableTask;
                        if( startable != null ) {
                            startable.Start();
                        }
                    }
                }
                return task;
            }
        }

        private void OnTaskCompleted(object sender, SyncCompletedEventArgs e) {
            // Runs outside the lock; this only stops further joins. The state is set by the
            // completion handler in BaseSyncService.
            activeTask = null;
        }

        private bool OnFollow(AsyncTaskResult follower, InteropAsyncResult task) {
            return task.Continue();
        }

        /// <summary>The method that starts the service.</summary>
        public OnAsyncServiceTask Service {
            get { return service; }
            set { service = value; }
        }

        /// <summary>State of the sync service</summary>
        public SyncStates SyncState {
            get {
                // Read without the lock, so a reader may see a state that is about to change.
                return syncState;
            }
            set {
                lock(syncObject) {
                    syncState = value;
                }
            }
        }

        /// <summary>Incremented for each completed sync.  Together with the state it defines
        /// how to treat a start request.</summary>
        public int SyncVersion {
            get {
                return syncVersion;
            }
            set {
                lock(syncObject) {
                    syncVersion = value;
                }
            }
        }

        /// <summary>Strategy used to handle overlapping service requests</summary>
        public SyncStartCancelStrategy DefaultCancelStrategy {
            get {
                return cancelStrategy;
            }
            set {
                cancelStrategy = value;
            }
        }

        /// <summary>Object guarding the state of the wrapper.</summary>
        public object SyncObject {
            get { return syncObject; }
        }
    }
}
