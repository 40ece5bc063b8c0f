using System;
using ZALRELIN.Device;

namespace ActiveSync
{
    /// <summary>Implements basic sync start management.</summary>
    public abstract class BaseSyncService : AsynchronousTask, ISyncService
    {
        private SynchronousAsyncServiceTaskWrapper service;

        /// <summary>Starts the actual sync work.</summary>
        protected abstract InteropAsyncResult OnStartSync(SyncStartMode startMode, SyncStartCancelSelector selectStrategy,
                                                          SyncCompletedHandler eventHandler, object userState);

        /// <summary>Create a BaseSyncService.</summary>
        public BaseSyncService() {
            // The wrapper calls back into OnStartSync, a virtual call made from the constructor,
            // so a derived class's start logic must not rely on its own constructor having already
            // run.
            service = new SynchronousAsyncServiceTaskWrapper(new OnAsyncServiceTask(OnStartSync));
        }

        /// <summary>Start the sync.</summary>
        /// <param name='startMode'>Whether the started task is run at once.</param>
        /// <param name='selectStrategy'>See <see cref='SyncStartCancelSelector'/></param>
        /// <param name='maxVersionToCancel'>The version that, when already synced, makes the start return at once. See <see cref='SyncVersion'/></param>
        /// <param name='eventHandler'>The handler to be invoked when the sync completes.</param>
        /// <param name='userState'>User data to be passed back in the event handler.</param>
        /// <example>
        /// <code>
        /// BaseSyncService syncer; // initialized somewhere
        /// syncer.StartSync(SyncStartMode.Immediate, SyncStartCancelSelector.IfSynced, syncer.SyncVersion, OnSyncCompleted, callback);
        /// </code>
        /// </example>
        public InteropAsyncResult StartSync(SyncStartMode startMode, SyncStartCancelSelector selectStrategy, int maxVersionToCancel, 
                                              SyncCompletedHandler eventHandler, object userState) {
            // Every start goes through the wrapper so that the skip, join and start decisions all
            // happen under one lock.
            return service.StartTask(startMode, selectStrategy, maxVersionToCancel, eventHandler, userState);
        }

        /// <summary>Start the sync at once, never skipping it because of an earlier sync.</summary>
        public InteropAsyncResult StartSync(SyncCompletedHandler eventHandler, object userState) {
            // Passing the current version together with Never means the version is ignored; the
            // start is still joined to a sync that is already running.
            return StartSync(SyncStartMode.Immediate, SyncStartCancelSelector.Never, SyncVersion, eventHandler, userState);
        }

        /// <summary>Updates sync state and version when a sync task completes.</summary>
        protected void OnSyncCompleted(object sender, AsyncTaskCompletedEventArgs e) {
            // Takes the wrapper's lock so the state change and the version increment are seen
            // together by StartTask, which compares both under the same lock.
            lock(service.SyncObject) {
              if(e.Status == AsyncTaskStatusCode.Success) {
                SyncState = SyncStates.Synced;
                // The version moves on only after a success; a failure keeps it, so a later
                // IfSynced start for the same version still runs. Example: a success at version 4
                // makes it 5.
                SyncVersion  = SyncVersion + 1;
              } else {
                SyncState = SyncStates.Failed;
              }
            }
        }

        /// <summary>Current state of the sync service</summary>
        public SyncStates SyncState {
            get { return service.SyncState; }
            set { service.SyncState = value; }
        }

        /// <summary>Version number of current state of sync service</summary>
        public int SyncVersion {
            get { return service.SyncVersion; }
            set { service.SyncVersion = value; }
        }

        /// <summary>Strategy used on subsequent incoming Sync start requests</summary>
        public SyncStartCancelStrategy DefaultCancelStrategy {
            get { return service.DefaultCancelStrategy; }
            set { service.DefaultCancelStrategy = value; }
        }
    }
}
