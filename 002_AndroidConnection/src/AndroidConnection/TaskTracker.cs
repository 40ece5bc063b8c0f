using System.Collections.Generic;
using A;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// The session tasks of a connection that are still running; finished ones are dropped as new
	/// ones come.
	/// </summary>
	public class TaskTracker : ITaskTracker
	{
		private readonly List<XJN> tasks = new List<XJN>();

		public void Add(XJN task)
		{
			lock (tasks)
			{
				tasks.RemoveAll(item => item.IsCompleted);
				tasks.Add(task);
			}
		}
	}
}
