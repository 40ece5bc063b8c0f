using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// Keeps the tasks a connection started for its sessions.
	/// </summary>
	public interface ITaskTracker
	{
		void Add(XJN task);
	}
}
