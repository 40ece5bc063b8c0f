using System.Runtime.InteropServices;
namespace Tasks {
    /// <summary>
    /// Represents a <see cref="IAsyncTask"/> step event, but made visible to COM classes.
    /// </summary>
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual), ComVisibleAttribute(true), GuidAttribute("F0E19E7E-F1A4-4FF7-AE31-99E1D0D4A0DF")]
    public interface IAsyncTaskStepCancel {
        /// <summary>
        /// On AsyncTaskStepEventArgs, setting this to true also sets the status to Cancelled.
        /// </summary>
        bool Cancel {
            get;
            set;
        }
    }
}
