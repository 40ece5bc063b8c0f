using System;
using ActiveSync;

namespace ZALRELIN.Device {
    /// <summary>Data for the completion of a sync.</summary>
    [Serializable]
    public class SyncCompletedEventArgs : AsyncTaskCompletedEventArgs {
        internal object syncObject;
        private SyncOutcome result;
        private int progressPercentage;

        public SyncCompletedEventArgs(object userState, SyncOutcome result, int errorCode, string errorText)
            : this(userState, null, result, errorCode, errorText, null, 100, null) {
        }

        public SyncCompletedEventArgs(object userState, object syncObject, SyncOutcome result, int errorCode, string errorText, Exception error)
            : this(userState, syncObject, result, errorCode, errorText, error, 100, null) {
        }

        public SyncCompletedEventArgs(object userState, object syncObject, SyncOutcome result, int errorCode, string errorText,
                                      Exception error, int progressPercentage, object resultValue)
            : base(null, userState, resultValue, SyncCompletedEventArgs.ToStatus(result), errorCode, errorText, error) {
            this.syncObject = syncObject;
            this.result = result;
            this.progressPercentage = progressPercentage;
        }

        public SyncCompletedEventArgs(InteropAsyncResult task, object userState, object syncObject, object resultValue,
                                      AsyncTaskStatusCode status, int errorCode, string errorText, Exception error)
            : base(task, userState, resultValue, status, errorCode, errorText, error) {
            // This form sets the outcome from the status and leaves progressPercentage at 0,
            // unlike the forms that take an outcome.
            result = SyncCompletedEventArgs.ToOutcome(status);
            this.syncObject = syncObject;
        }

        internal static AsyncTaskStatusCode ToStatus(SyncOutcome outcome) {
            switch (outcome) {
            case SyncOutcome.Success:
                return AsyncTaskStatusCode.Success;
            case SyncOutcome.Failed:
                return AsyncTaskStatusCode.Failed;
            case SyncOutcome.Canceled:
                return AsyncTaskStatusCode.Canceled;
            case SyncOutcome.TimedOut:
                return AsyncTaskStatusCode.TimedOut;
            case SyncOutcome.Unknown:
            // Any outcome not listed maps to Unknown rather than throwing, and ToOutcome does the
            // same in the other direction, so the pair round-trips for the five named values.
            default:
                return AsyncTaskStatusCode.Unknown;
            }
        }

        internal static SyncOutcome ToOutcome(AsyncTaskStatusCode status) {
            switch (status) {
            case AsyncTaskStatusCode.Success:
                return SyncOutcome.Success;
            case AsyncTaskStatusCode.Failed:
                return SyncOutcome.Failed;
            case AsyncTaskStatusCode.Canceled:
                return SyncOutcome.Canceled;
            case AsyncTaskStatusCode.TimedOut:
                return SyncOutcome.TimedOut;
            case AsyncTaskStatusCode.Unknown:
            default:
                return SyncOutcome.Unknown;
            }
        }

        /// <summary>Copy of these arguments with another user state.</summary>
        public SyncCompletedEventArgs WithUserState(object userState) {
            // Uses the status constructor, so the copy loses the progress percentage, and
            // SyncResult is passed back in as the result value.
            return new SyncCompletedEventArgs(Task, userState, syncObject, SyncResult, Status, ErrorCode, ErrorText, Error);
        }

        /// <summary>
        /// Hides the base Result; through a base reference Result returns the result value, which
        /// is also what SyncResult returns.
        /// </summary>
        public new SyncOutcome Result {
            get {
                return result;
            }
        }

        public object SyncResult {
            get {
                return base.Result;
            }
        }

        [Obsolete]
        internal object SyncObject {
            get {
                return syncObject;
            }
            set {
                syncObject = value;
            }
        }

        [Obsolete]
        public int ProgressPercentage {
            get {
                return progressPercentage;
            }
        }
    }

    /// <summary>Data for the completion of a single synced item.</summary>
    [Serializable]
    public class SyncItemCompletedEventArgs : SyncCompletedEventArgs {
        private SyncItemAction action;

        public SyncItemCompletedEventArgs(object userState, object syncObject, SyncOutcome result, int errorCode, string errorText, SyncItemAction action)
            : base(userState, syncObject, result, errorCode, errorText, null, 100, null) {
            this.action = action;
        }

        public SyncItemCompletedEventArgs(SyncCompletedEventArgs e, SyncItemAction action)
            : base(e.Task, e.UserState, e.syncObject, e.SyncResult, e.Status, e.ErrorCode, e.ErrorText, e.Error) {
            this.action = action;
        }

        public SyncItemCompletedEventArgs(InteropAsyncResult task, object userState, object syncObject, object resultValue,
                                          AsyncTaskStatusCode status, int errorCode, string errorText, Exception error)
            : base(task, userState, syncObject, resultValue, status, errorCode, errorText, error) {
        }

        public SyncItemAction Action {
            get {
                return action;
            }
        }
    }
}
