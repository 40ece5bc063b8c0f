/*
 * Event argument types with a settable Cancel flag, exposed through CMN and SAN so task code can
 * read cancellation, progress and user state without knowing the concrete class.
 */
namespace ZALRELIN.Device {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using A;
    
    
    [Serializable()]
    public class CancelableEventArgs : CancelEventArgs, CMN {
        
        public CancelableEventArgs() {
        }
        
        /// <summary>
        /// Forwards to the Cancel inherited from CancelEventArgs, so both views share one flag.
        /// </summary>
        Boolean CMN.Cancel {
            get {
                return this.Cancel;
            }
            set {
                this.Cancel = value;
            }
        }
    }
    
    [ComVisible(false)]
    [Serializable()]
    public class CancelableProgressChangedEventArgs : ProgressChangedEventArgs, SAN, CMN {
        
        /// <summary>
        /// Set by progress handlers; KMN.IW cancels the task when it comes back true. Pause is only
        /// stored here.
        /// </summary>
        private Boolean cancel;
        
        private Boolean pause;
        
        public CancelableProgressChangedEventArgs(Int32 progressPercentage, Object userState) : 
                base(progressPercentage, userState) {
        }
        
        public Boolean Cancel {
            get {
                return this.cancel;
            }
            set {
                this.cancel = value;
            }
        }
        
        public Boolean Pause {
            get {
                return this.pause;
            }
            set {
                this.pause = value;
            }
        }
        
        /// <summary>
        /// SAN reads map to the base ProgressPercentage and UserState; KMN.GB stores this
        /// percentage as Progress.
        /// </summary>
        Int32 SAN.WL {
            get {
                return this.ProgressPercentage;
            }
        }
        
        Object SAN.QL {
            get {
                return this.UserState;
            }
        }
    }
}
