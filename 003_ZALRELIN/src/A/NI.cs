namespace A
{
	using System;
	using ZALRELIN.Device;
	using ZALRELIN.Device.Android.Protocols.AsyncTask;

	/// <summary>
	/// Base of the hub's file copies to the phone (XO) and of the readable transfer tasks
	/// (Protocols/AsyncTask, whose other version names it FileTask; same constructor: the hub, the
	/// completed handler, the state). Written from its subclasses: the task keeps the hub it copies
	/// to (lt) and the step the copy has reached (YV: 1 once the device is prepared); its error and
	/// progress are the task's own (Error, IW; the readable tasks' IsCancelled, TransferError,
	/// ErrorCode, Exception and TotalProgress are YMN's ZL, WL, TW, Error and TotalSteps).
	/// </summary>
	internal abstract class NI : YMN
	{
		protected FV lt;
		private DeviceContext context;

		protected NI(FV device, SyncCompletedHandler completed, object state) : base(completed, state)
		{
			lt = device;
		}

		protected internal int YV { get; set; }

		/// <summary>The helper app's connection of the hub (its Client).</summary>
		protected ZALRELIN.Device.Android.Connection Connection
		{
			get { return lt.Client; }
		}

		/// <summary>What the task reads of its device: the hub's connection, storage and device information.</summary>
		protected DeviceContext DeviceContext
		{
			get
			{
				if (context == null)
				{
					context = new DeviceContext(lt.Client, lt.QW, lt.AW);
				}
				return context;
			}
		}

		/// <summary>
		/// Waits on another task (a copy, a query) as a step of this one, whose progress it carries
		/// on (YMN.BB with a child's default share); true when it succeeded. Written from the
		/// readable tasks' calls, as the following members are.
		/// </summary>
		protected bool NotifyWaitingOn(XJN task)
		{
			return BB(task);
		}

		/// <summary>
		/// The same, the other task counting for the given units of this task's TotalSteps (all of
		/// its progress when no steps are counted). A reading of the units: the callers pass 1, after
		/// setting one step or none.
		/// </summary>
		protected bool NotifyWaitingOn(XJN task, int units)
		{
			return BB(task, -1, string.Empty, IAN.I, string.Empty, (double)units / Math.Max(TotalSteps, units));
		}

		/// <summary>Waits on another task without giving it a share of this task's progress; true when it succeeded.</summary>
		protected bool WaitOnTask(XJN task)
		{
			return BB(task, -1, string.Empty, IAN.I, string.Empty, 0d);
		}

		/// <summary>
		/// Closes the step of the task waited on: the progress moves on to the next step (YMN.CV).
		/// A reading of the callers, which call it after each waited task.
		/// </summary>
		protected void CloseTask()
		{
			CV();
		}

		/// <summary>
		/// Signals this task's completion at once, with the outcome it has (KMN.FV): the callers do
		/// so from a reply handler (an error, an empty or late reply) while the task still waits.
		/// </summary>
		protected void NotifyComplete()
		{
			FV();
		}
	}
}
