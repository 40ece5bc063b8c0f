/*
 * Event arguments for one step of a parent task. They extend AsyncTaskCompletedEventArgs with the
 * parent, step name, value and value name, plus settable UserValue, Cancel and Handled members.
 * One constructor takes an explicit status and starts with no user state or error. The other
 * copies user state, status and error details from an existing argument object. AreEqual compares
 * two steps by content.
 */
using System;

namespace ZALRELIN.Device {
    [Serializable]
    public class AsyncTaskStepEventArgs : AsyncTaskCompletedEventArgs, A.NAN, A.CMN, A.XAN {
        #region Constructor
        /// <summary>
        /// Passes null user state, error code 0, empty error text and a null error to the base
        /// constructor.
        /// </summary>
        public AsyncTaskStepEventArgs (A.GJN parentTask, A.XJN task, string stepName, A.IAN stepValue, string valueName, A.JJN status) : base (task, null, null, status, 0, string.Empty, null) {
            this.parentTask = parentTask;
            this.stepName = stepName;
            this.stepValue = stepValue;
            this.valueName = valueName;
        }

        /// <summary>
        /// Everything except the step fields comes from e, so a step inherits that operation's
        /// error code and text.
        /// </summary>
        public AsyncTaskStepEventArgs (A.GJN parentTask, A.XJN task, string stepName, A.IAN stepValue, string valueName, A.XAN e) : base (task, e.UserState, null, e.Status, e.ErrorCode, e.ErrorText, e.Error) {
            this.parentTask = parentTask;
            this.stepName = stepName;
            this.stepValue = stepValue;
            this.valueName = valueName;
        }
        #endregion  // Constructor

        #region Public methods
        /// <summary>
        /// Returns false when either argument is null, including when both are null; the same
        /// reference is equal. Otherwise Name and ValueName are compared with string.Equals, and
        /// Value, UserValue and Status with ==.
        /// </summary>
        public static bool AreEqual (A.NAN obj1, A.NAN obj2) {
            if (null != obj1 ) {
                if (null != obj2 ) {
                    if (object.ReferenceEquals (obj1, obj2)) {
                        return true;
                    }

                    return ((string.Equals (obj1.Name, obj2.Name)) &&
                            (obj1.Value == obj2.Value) &&
                            (string.Equals (obj1.ValueName, obj2.ValueName)) &&
                            (obj1.UserValue == obj2.UserValue) &&
                            (obj1.Status == obj2.Status));
                }
            }
            return false;
        }
        #endregion  // Public methods

        #region Public properties
        public A.GJN ParentTask {
            get { return parentTask; }
        }

        public string Name {
            get { return this.stepName; }
        }

        public A.IAN Value {
            get { return stepValue; }
        }

        public string ValueName {
            get { return valueName; }
        }

        public object UserValue {
            get { return this.userValue; }
            set { this.userValue = value; }
        }

        /// <summary>
        /// Setting true also forces Status to A.JJN.WL; setting false leaves Status unchanged, so
        /// clearing Cancel does not restore the earlier status.
        /// </summary>
        public bool Cancel {
            get { return this.cancel; }
            set {
                this.cancel = value;
                if (value) {
                    this.Status = A.JJN.WL;
                }
            }
        }

        public bool Handled {
            get { return this.handled; }
            set { this.handled = value; }
        }
        #endregion  // Public properties


        #region Private fields
        private A.GJN parentTask;
        private string stepName;
        private A.IAN stepValue;
        private string valueName;
        private object userValue;
        private bool cancel;
        private bool handled;
        #endregion  // Private fields
    }
}
