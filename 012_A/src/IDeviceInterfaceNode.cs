namespace A
{
	using System;

	/// <summary>
	/// A device node of the system's device tree (readable twin of GOB): what QueryDeviceMgr and
	/// DeviceNodeCollection read from the nodes they compare and search.
	/// </summary>
	public interface IDeviceInterfaceNode : GOB
	{
		string DeviceId { get; }

		string Description { get; }

		string SerialNumber { get; }

		string DriverKey { get; }

		string ContainerId { get; }

		string InstanceIdentifier { get; }

		string BaseClassGuid { get; }

		Guid DeviceGuidRaw { get; }

		int InterfaceClass { get; }

		int InterfaceProtocol { get; }

		IDeviceNodeCollection Children { get; }

		void Update(bool clearCachedData);

		bool UpdatePath();

		bool MatchesDevice(int vid, int pid, int mi);

		bool MatchesDevice(Guid deviceId, int vid, int pid, int mi);
	}
}
