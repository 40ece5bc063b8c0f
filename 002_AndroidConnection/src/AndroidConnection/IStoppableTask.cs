namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// A task whose work goes on after the task is complete (a watching process) and that is
	/// stopped when no longer needed.
	/// </summary>
	public interface IStoppableTask
	{
		void Stop(bool kill);
	}
}
