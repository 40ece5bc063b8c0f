/*
 * Declares contracts for composing and synchronizing tasks. A child task attaches to and detaches
 * from an ITaskContainer, which starts, stops, completes and executes its children;
 * IParallelTaskContainer adds a MaxParallel setting. IParentTask exposes children so callers such
 * as SyncScheduler can walk task trees. ISyncable, ILoadable, ISyncSource and ISyncItemSource
 * describe sources that sync or load asynchronously and report through completion handlers.
 * ICompletionMonitor, ITaskQueue, IStateHandler and IAsyncTaskCancelInfo cover completion events,
 * suspendable queues, state callbacks and COM-visible cancel details.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tasks {
    public interface IChildTask : IAsyncOperation, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, IAsyncTaskEvents, IDisposable {
        ITaskContainer Container {
            get;
        }
        bool AttachTo(ITaskContainer container);
        /// <summary>
        /// DetachFrom carries a force flag that the container-side Detach does not have.
        /// </summary>
        bool DetachFrom(ITaskContainer container, bool force);
    }

    public interface ITaskContainer {
        bool Attach(IChildTask task);
        bool Detach(IChildTask task);
        void Start();
        void Stop();
        bool HasPending();
        bool Contains(IChildTask task);
        bool Complete(bool success);
        void Execute(IChildTask task);
    }

    public interface IParallelTaskContainer : ITaskContainer {
        int MaxParallel {
            get;
            set;
        }
    }

    public interface IParentTask {
        /// <summary>
        /// SyncScheduler.CollectTasks recurses through this collection, so a child that lists one
        /// of its ancestors would make that walk recurse without end.
        /// </summary>
        ICollection<IAsyncOperation> ChildTasks {
            get;
        }
    }

    public interface ISyncable {
        IAsyncOperation BeginSync(ZALRELIN.Device.SyncCompletedHandler completed, object userState);
        SyncStatus SyncState {
            get;
        }
        int SyncVersion {
            get;
        }
        SyncState Scope {
            get;
        }
    }

    public interface ILoadable {
        IAsyncOperation Load(ZALRELIN.Device.SyncCompletedHandler completed, object userState);
    }

    public interface ISyncSource : ISyncable, ILoadable {
        SyncSettings Settings {
            get;
        }
    }

    public interface ISyncItemSource : ISyncSource, ISyncable, ILoadable {
        /// <summary>
        /// Adds a per-item completion handler to the Load overload inherited from ILoadable.
        /// </summary>
        IAsyncOperation Load(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object userState);
    }

    public interface ICompletionMonitor {
        CompletionInfo Info {
            get;
        }
        int Interval {
            get;
            set;
        }
        event AsyncTaskCompletedEventHandler ItemCompleted;
        event AsyncTaskCompletedEventHandler AllCompleted;
    }

    public interface ITaskQueue {
        bool Resume();
        void Suspend();
        /// <summary>
        /// Unlike the synchronous Resume and Suspend, Flush reports through a completion handler
        /// and returns the resulting operation.
        /// </summary>
        IAsyncOperation Flush(ZALRELIN.Device.SyncCompletedHandler completed, object userState);
        int Count {
            get;
        }
    }

    public interface IStateHandler {
        void HandleState(object state);
    }

    [ComVisible(true)]
    [Guid("114F9434-E2F2-4065-9E3E-E8EEF20C6F1E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAsyncTaskCancelInfo {
        int ErrorCode {
            get;
        }
        object UserState {
            get;
        }
        bool Cancel {
            get;
        }
    }
}
