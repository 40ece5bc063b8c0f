/*
 * Declares the task contracts. IAsyncTask, IReadLineTask and IAsyncTaskCompleted each combine
 * IAsyncOperation, IAsyncResult, both IAsyncTaskEvents interfaces and IDisposable, and differ only
 * in what they add. IAsyncTask adds control over starting, nesting under a parent, child ordering,
 * named steps, timeouts and retries. IReadLineTask adds a ReadLine event. IAsyncTaskCompleted is
 * COM-visible and also an IChildTask, and it exposes read-only status and progress figures.
 * IAsyncTaskEvents carries the progress and completion events in a COM-visible form.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Tasks {
    /// <summary>
    /// Inherits two different IAsyncTaskEvents interfaces: one from ZALRELIN.Device and one from
    /// this namespace.
    /// </summary>
    public interface IAsyncTask : IAsyncOperation, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, IAsyncTaskEvents, IDisposable {
        bool Start();
        /// <summary>
        /// Insert takes a parent operation while Add takes the task to add; each larger overload
        /// adds a timeout, then a step name with its OptionState value, then a value name.
        /// </summary>
        bool Insert(IAsyncOperation parentTask);
        bool Insert(IAsyncOperation parentTask, double Timeout);
        bool Insert(IAsyncOperation parentTask, string Name, OptionState Value, double Timeout);
        bool Insert(IAsyncOperation parentTask, string Name, OptionState Value, string ValueName, double Timeout);
        bool Add(IAsyncOperation task);
        bool Add(IAsyncOperation task, int index);
        bool Add(IAsyncOperation task, int index, double timeout);
        bool Add(IAsyncOperation task, string name, OptionState value, double timeout);
        bool Add(IAsyncOperation task, int index, string name, OptionState value, string valueName, double timeout);
        /// <summary>
        /// A step is identified by a name plus OptionState value, the same pair that RemoveStep and
        /// the first SetTimeout overload take.
        /// </summary>
        ITaskStepHandle AddStep(string name, OptionState value, string valueName, double timeout);
        bool RemoveStep(string name, OptionState value);
        /// <summary>
        /// The SetTimeout overloads target a named step with retry count and state, a position, or
        /// no specific target.
        /// </summary>
        void SetTimeout(string name, OptionState value, double timeout, int retryCount, JobState state);
        void SetTimeout(int index, double timeout);
        void SetTimeout(double timeout);
        void SetRetryCount(int retryCount);
        void SetBackground(bool backgroundTaskFlag);
    }

    /// <summary>
    /// Delivers event notification. 
    /// </summary>
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual), ComVisibleAttribute(true), GuidAttribute("B10C901B-5FE1-4156-B67B-16F57AC0E296")]
    public interface IAsyncTaskEvents {
        event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;
        event ZALRELIN.Device.SyncCompletedHandler SyncCompleted;
    }
    /// <summary>
    /// Has the same base set as IAsyncTask but none of its control methods; only the ReadLine event
    /// is added.
    /// </summary>
    public interface IReadLineTask : IAsyncOperation, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, IAsyncTaskEvents, System.IDisposable {
        event ZALRELIN.Device.AsyncTaskReadLineEventHandler ReadLine;
    }

    /// <summary>
    /// Represents the completed status of a <see cref="IAsyncTask"/> object, but made visible to COM classes.
    /// </summary>
    [GuidAttribute("5E676E08-F5B0-4C6A-96CA-14C547F7AF49"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual), ComVisibleAttribute(true)]
    public interface IAsyncTaskCompleted : IChildTask, IAsyncOperation, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, IAsyncTaskEvents, IDisposable {
        string StatusText {
            get;
        }
        string ErrorText {
            get;
        }
        /// <summary>
        /// Byte counts are long, so transfers beyond the int range can be reported.
        /// </summary>
        long BytesExpected {
            get;
        }
        long BytesTransfered {
            get;
        }
        int PercentCompleted {
            get;
        }
        DateTime StartTime {
            get;
        }
        TimeSpan ElapsedTime {
            get;
        }
        /// <summary>
        /// ElapsedTime and TimeRemaining are TimeSpan values, while StartTime is an absolute
        /// DateTime.
        /// </summary>
        TimeSpan TimeRemaining {
            get;
        }
    }
}
