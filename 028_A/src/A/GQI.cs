namespace A
{
	/// <summary>
	/// The per-item handler of a list sync: CUN/KUN build the task with the item handler as the
	/// work's state, and read it back here.
	/// </summary>
	internal static class GQI
	{
		internal static ZALRELIN.Device.SyncItemCompletedHandler I(object state)
		{
			return state as ZALRELIN.Device.SyncItemCompletedHandler;
		}
	}
}
