using System.Runtime.InteropServices;
namespace Tasks {
    /// <summary>
    /// Represents a <see cref="IAsyncTask"/> step event, but made visible to COM classes.
    /// </summary>
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual), ComVisibleAttribute(true), GuidAttribute("9D84926E-B3A0-4303-AA88-C80406B08387")]
    public interface IAsyncTaskStep : IAsyncTaskResult, IAsyncTaskStepCancel {
        /// <summary>
        /// Dual COM interface with a fixed GUID, so member order is fixed.
        /// AsyncTaskStepEventArgs.AreEqual compares Name, Value, ValueName, UserValue and Status.
        /// </summary>
        IAsyncTask ParentTask {
            get;
        }
        string Name {
            get;
        }
        OptionState Value {
            get;
        }
        string ValueName {
            get;
        }
        object UserValue {
            get;
            set;
        }
        bool Handled {
            get;
            set;
        }
    }
}
