namespace A
{
	using System;
	using System.Collections;

	/// <summary>
	/// The child nodes of one device node (readable twin of YOB), searched depth first.
	/// </summary>
	public interface IDeviceNodeCollection : YOB, ICollection, IEnumerable
	{
		IDeviceInterfaceNode Query(string deviceId, bool recursive);

		IDeviceInterfaceNode Query(int vid, int pid, int mi, bool recursive);

		IDeviceInterfaceNode Query(Guid id, int vid, int pid, int mi, bool recursive);
	}
}
