/*
 * Carries the outcome of a sync to completion handlers, keeping a PRN outcome beside the JJN
 * status held by the base arguments. Constructors that take an outcome convert it to a status with
 * ToStatus. The constructor that takes a status converts it back with ToOutcome, so both views
 * agree whichever path built the instance. SyncItemCompletedEventArgs adds an SRN action for a
 * single item and can also be built from an existing instance.
 */
using System;
using A;

namespace ZALRELIN.Device {
    /// <summary>Data for the completion of a sync.</summary>
    [Serializable]
    public class SyncCompletedEventArgs : AsyncTaskCompletedEventArgs {
        /// <summary>
        /// Internal so that the copy constructor of SyncItemCompletedEventArgs can read it from
        /// another instance without going through the obsolete property.
        /// </summary>
        internal object syncObject;
        private PRN result;
        private int progressPercentage;

        /// <summary>
        /// Short form with no sync object, error or result value, and progress reported as 100.
        /// </summary>
        public SyncCompletedEventArgs(object userState, PRN result, int errorCode, string errorText)
            : this(userState, null, result, errorCode, errorText, null, 100, null) {
        }

        public SyncCompletedEventArgs(object userState, object syncObject, PRN result, int errorCode, string errorText, Exception error)
            : this(userState, syncObject, result, errorCode, errorText, error, 100, null) {
        }

        public SyncCompletedEventArgs(object userState, object syncObject, PRN result, int errorCode, string errorText,
                                      Exception error, int progressPercentage, object resultValue)
            : base(null, userState, resultValue, SyncCompletedEventArgs.ToStatus(result), errorCode, errorText, error) {
            this.syncObject = syncObject;
            this.result = result;
            this.progressPercentage = progressPercentage;
        }

        public SyncCompletedEventArgs(XJN task, object userState, object syncObject, object resultValue,
                                      JJN status, int errorCode, string errorText, Exception error)
            : base(task, userState, resultValue, status, errorCode, errorText, error) {
            // This path sets no progress, so ProgressPercentage stays 0 for arguments built from a
            // status.
            result = SyncCompletedEventArgs.ToOutcome(status);
            this.syncObject = syncObject;
        }

        internal static JJN ToStatus(PRN outcome) {
            // Success, Failed, Canceled and TimedOut map one to one. Unknown and any other value
            // fall to JJN.I, which ToOutcome maps back to Unknown.
            switch (outcome) {
            case PRN.Success:
                return JJN.Z;
            case PRN.Failed:
                return JJN.DL;
            case PRN.Canceled:
                return JJN.WL;
            case PRN.TimedOut:
                return JJN.LL;
            case PRN.Unknown:
            default:
                return JJN.I;
            }
        }

        internal static PRN ToOutcome(JJN status) {
            switch (status) {
            case JJN.Z:
                return PRN.Success;
            case JJN.DL:
                return PRN.Failed;
            case JJN.WL:
                return PRN.Canceled;
            case JJN.LL:
                return PRN.TimedOut;
            case JJN.I:
            default:
                return PRN.Unknown;
            }
        }

        /// <summary>Copy of these arguments with another user state.</summary>
        public SyncCompletedEventArgs WithUserState(object userState) {
            // Uses the status constructor, so the copy loses the progress percentage; the stored
            // result value is passed back in, which SyncResult would throw for on a failure.
            return new SyncCompletedEventArgs(Task, userState, syncObject, ResultInternal, Status, ErrorCode, ErrorText, Error);
        }

        /// <summary>
        /// Hides the base Result so that callers see the PRN outcome; the base value is reached
        /// through SyncResult.
        /// </summary>
        public new PRN Result {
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
        private SRN action;

        /// <summary>
        /// Builds from an outcome with progress 100, no exception and no result value.
        /// </summary>
        public SyncItemCompletedEventArgs(object userState, object syncObject, PRN result, int errorCode, string errorText, SRN action)
            : base(userState, syncObject, result, errorCode, errorText, null, 100, null) {
            this.action = action;
        }

        /// <summary>
        /// Copies every field of e through the status constructor, so the outcome is recomputed
        /// from e.Status and the progress percentage of e is not carried over.
        /// </summary>
        public SyncItemCompletedEventArgs(SyncCompletedEventArgs e, SRN action)
            : base(e.Task, e.UserState, e.syncObject, e.ResultInternal, e.Status, e.ErrorCode, e.ErrorText, e.Error) {
            this.action = action;
        }

        /// <summary>
        /// Leaves Action at the default SRN value.
        /// </summary>
        public SyncItemCompletedEventArgs(XJN task, object userState, object syncObject, object resultValue,
                                          JJN status, int errorCode, string errorText, Exception error)
            : base(task, userState, syncObject, resultValue, status, errorCode, errorText, error) {
        }

        public SRN Action {
            get {
                return action;
            }
        }
    }
}
