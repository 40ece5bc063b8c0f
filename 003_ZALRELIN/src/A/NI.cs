namespace A
{
	using ZALRELIN.Device;

	/// <summary>
	/// Base of the hub's file copies to the phone (XO), written from its one subclass: the task
	/// keeps the hub it copies to (lt) and the step the copy has reached (YV: 1 once the device is
	/// prepared); its error and progress are the task's own (Error, IW).
	/// </summary>
	internal abstract class NI : YMN
	{
		protected FV lt;

		protected NI(FV device, SyncCompletedHandler completed, object state) : base(completed, state)
		{
			lt = device;
		}

		protected internal int YV { get; set; }
	}
}
