using System;
using System.Runtime.InteropServices;

namespace Tasks {
  #region Delegates
  [ComVisible(false)]
  public delegate void AsyncTaskCompletedEventHandler(object sender, TaskCompletedEventArgs e);

  /// <summary>
  /// Receives the task and the user state supplied with it.
  /// </summary>
  public delegate bool AsyncTaskEventHandler(IAsyncTask sender, object userState);

  public delegate bool SyncTaskEventHandler(SyncTask sender, object userState);

  /// <summary>
  /// Builds and returns the operation for a load. taskState says whether it starts when loaded or
  /// later.
  /// </summary>
  public delegate IAsyncOperation TaskLoader(TaskStartMode taskState, LoadKind loadkind, ZALRELIN.Device.SyncCompletedHandler completed, object userState);

  public delegate TResult TaskFunc<out TResult>();
  public delegate TResult TaskFunc<in T1, out TResult>(T1 arg1);
  public delegate TResult TaskFunc<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
  public delegate TResult TaskFunc<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);
  public delegate TResult TaskFunc<in T1, in T2, in T3, in T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
  public delegate TResult TaskFunc<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
  public delegate TResult TaskFunc<in T1, in T2, in T3, in T4, in T5, in T6, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
  public delegate TResult TaskFunc<in T1, in T2, in T3, in T4, in T5, in T6, in T7, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7);
  public delegate TResult TaskFunc<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9);

  /// <summary>
  /// The first argument is always the SyncTask being tested. The rest are caller-supplied values.
  /// </summary>
  public delegate bool TaskPredicate<in T1>(SyncTask task, T1 arg1);
  public delegate bool TaskPredicate<in T1, in T2>(SyncTask task, T1 arg1, T2 arg2);
  public delegate bool TaskPredicate<in T1, in T2, in T3>(SyncTask task, T1 arg1, T2 arg2, T3 arg3);
  public delegate bool TaskPredicate<in T1, in T2, in T3, in T4>(SyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4);
  public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6>(SyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
  public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6, in T7>(SyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7);
  public delegate bool TaskPredicate<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8, in T9>(SyncTask task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, T9 arg9);
  #endregion  // Delegates


  #region Enumerations
  /// <summary>
  /// Indicates the changes being made to an object implimenting IAsyncTaskStep interface.
  /// </summary>
  public enum TaskStepStates : int {
    /// <summary>
    /// All (3) has the value of Added and Deleted combined, although the enum is not marked Flags.
    /// </summary>
    None   = 0,
    Added  = 1,
    Deleted= 2,
    All    = 3
  }

  /// <summary>
  /// Indicates the prefered conditions in which this task object will begin execution.
  /// </summary>
  public enum OptionState : int {
    /// <summary>
    /// Primary is the only member and is 0, so an unset OptionState is Primary.
    /// </summary>
    Primary = 0
  }

  /// <summary>
  /// Indicates the current execution state of the task object.
  /// </summary>
  [ComVisible(true)]
  public enum JobState : int {
    /// <summary>
    /// Setting Cancel on a step event moves its status to Cancelled. COM-visible, so the numeric
    /// values must stay fixed.
    /// </summary>
    NotStarted = 0,
    Starting   = 1,
    Executing  = 2,
    Done       = 3,
    Cancelled  = 4
  }


  /// <summary>
  /// Indicates the state that wants to be loaded synchronously.
  /// </summary>
  [Flags]
  public enum SyncState : int {
    /// <summary>
    /// Bit flags. All is Task | Manager (0x003), so test single members bitwise rather than with
    /// ==.
    /// </summary>
    None = 0x000,
    Task = 0x001,
    Manager = 0x002,
    All = Task | Manager
  }


  /// <summary>
  /// Indicates the progress of a synchronization.
  /// </summary>
  public enum SyncStatus : int {
    /// <summary>
    /// None (0) is the value of an unset status.
    /// </summary>
    None      = 0,
    Pending   = 1,
    Running   = 2,
    Completed = 3,
    Cancelled = 4
  }


  /// <summary>
  /// Indicates the change being made to the queued or running state of the task being added.
  /// </summary>
  [ComVisible(true)]
  public enum TaskStateChangeType : int {
    /// <summary>
    /// COM-visible. Clients see the numbers, so members must not be renumbered.
    /// </summary>
    Created         = 0,
    Queued          = 1,
    Running         = 2,
    RanToCompletion = 3,
    Canceled        = 4,
    Faulted         = 5
  }


  /// <summary>
  /// Indicates the priority of a task.
  /// </summary>
  [ComVisible(true)]
  public enum TaskPriority : int {
    /// <summary>
    /// Values are not in priority order: Normal is 0, Low 1 and High 2. Compare by member, not by
    /// number. Normal is the default.
    /// </summary>
    Normal = 0,
    Low    = 1,
    High   = 2
  }


  /// <summary>
  /// Indicates the phase of a transfer.
  /// </summary>
  public enum TransferState : int {
    None         = 0,
    Connecting   = 1,
    Transferring = 2,
    Completing   = 3,
    Completed    = 4
  }


  /// <summary>
  /// Indicates how a task is started when it is loaded.
  /// </summary>
  public enum TaskStartMode : int {
    /// <summary>
    /// Deferred (0) is the default start mode.
    /// </summary>
    Deferred  = 0,
    Immediate = 1
  }
  #endregion  // Enumerations
}
