/*
 * Represents one device or interface by its path and builds a tree of child nodes on demand.
 * QueryDeviceMgr answers identity questions through Equals and the MatchesDevice overloads, and
 * reads further properties through SetupApi using the stored path, caching a few of them. Its
 * Children collection, a DeviceNodeCollection, enumerates child device ids when first requested
 * and on each Refresh, reusing existing nodes by id. Each Query overload searches it depth-first
 * under the list's SyncRoot lock. When enumeration fails, the collection asks its root to
 * re-locate itself through UpdatePath, which scans USB interfaces for an equal node and adopts
 * that node's path.
 */
namespace A
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Threading;
	using ZALRELIN.Device;

	public partial class QueryDeviceMgr : IDeviceInterfaceNode
	{
		private string _path;

		private string _description;

		private string _driverKey;

		private string _containerId;

		private string _serialNumber;

		private string _classGuid;

		private string _pnpClass;

		private string _baseClassGuid;

		private string _locationPath;

		private int _interfaceNumber;

		private int _interfaceProtocol;

		private int _configurationValue;

		private int _interfaceClass;

		private int _interfaceSubclass;

		/// <summary>
		/// Kept free of duplicates by AddHardwareId; HardwareIds hands out a copy.
		/// </summary>
		private List<string> _hwIds;

		private int _vid;

		private int _pid;

		private int _mi;

		/// <summary>
		/// Created on first access to Children.
		/// </summary>
		private DeviceNodeCollection _children;

		public QueryDeviceMgr()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Every construction runs UpdateDevICEMgrInfo at once for the given path; the default
		/// constructor does this with the empty string.
		/// </summary>
		public QueryDeviceMgr(string path)
		{
			_hwIds = new List<string>();
			_path = path;
			UpdateDevICEMgrInfo();
		}

		/// <summary>
		/// Works in two stages. Paths equal ignoring case make two nodes equal, and when physical
		/// id support is missing the serial numbers must match too. Failing that, nodes are equal
		/// when interface class, description (case-sensitive), protocol, driver key and container
		/// id all agree, and when both carry serial numbers those must match ignoring case. Objects
		/// that are not IDeviceInterfaceNode use reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			IDeviceInterfaceNode deviceNode = obj as IDeviceInterfaceNode;
			if (deviceNode != null)
			{
				bool flag = string.Equals(_path, deviceNode.DeviceId, StringComparison.OrdinalIgnoreCase);
				if (!Platform.PhysicalIdSupportAvailable)
				{
					flag &= string.Equals(SerialNumber, deviceNode.SerialNumber, StringComparison.OrdinalIgnoreCase);
				}
				if (flag)
				{
					return true;
				}
				if (InterfaceClass == deviceNode.InterfaceClass && string.Equals(Description, deviceNode.Description) && InterfaceProtocol == deviceNode.InterfaceProtocol && string.Equals(DriverKey, deviceNode.DriverKey, StringComparison.OrdinalIgnoreCase) && string.Equals(ContainerId, deviceNode.ContainerId, StringComparison.OrdinalIgnoreCase))
				{
					if ((!string.IsNullOrEmpty(deviceNode.SerialNumber) && !string.IsNullOrEmpty(SerialNumber)) || deviceNode.InterfaceProtocol != InterfaceProtocol)
					{
						return string.Equals(_serialNumber, deviceNode.SerialNumber, StringComparison.OrdinalIgnoreCase);
					}
					return true;
				}
				return false;
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Hashes on the path when one is set, otherwise on object identity.
		/// </summary>
		public override int GetHashCode()
		{
			if (!string.IsNullOrEmpty(_path))
			{
				return _path.GetHashCode();
			}
			return base.GetHashCode();
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(_path))
			{
				return _path;
			}
			return base.ToString();
		}

		/// <summary>
		/// Ignores an empty path and a path equal to the current one (case-sensitive), so neither
		/// causes a reload.
		/// </summary>
		public void UpdateDevICEMgrInfo(string path)
		{
			if (!string.IsNullOrEmpty(path) && !string.Equals(_path, path))
			{
				_path = path;
				UpdateDevICEMgrInfo();
			}
		}

		/// <summary>
		/// Adds the id only if the list does not already hold it, compared ordinally.
		/// </summary>
		public void AddHardwareId(string hwId)
		{
			if (!_hwIds.Contains(hwId))
			{
				_hwIds.Add(hwId);
			}
		}

		/// <summary>
		/// With physical id support, a path and clearCachedData, the device is first refreshed
		/// through DeviceApi; the node then reloads its own information and re-enumerates its
		/// children.
		/// </summary>
		public void Update(bool clearCachedData)
		{
			if (Platform.PhysicalIdSupportAvailable && clearCachedData && !string.IsNullOrEmpty(_path))
			{
				DeviceApi.RefreshDevice(_path);
			}
			UpdateDevICEMgrInfo();
			Children.Refresh();
		}

		/// <summary>
		/// Without physical id support, returns a new VJN built with false and two nulls instead of
		/// calling DeviceApi.
		/// </summary>
		public XJN CreateWMFInterface(EOB wmfInterface)
		{
			if (Platform.PhysicalIdSupportAvailable)
			{
				return DeviceApi.CreateInterface(_path, wmfInterface);
			}
			return new VJN(false, null, null);
		}

		public bool SetProperty(UOB prop)
		{
			// Passes along only whether the UOB.Z flag is set in prop.
			return SetupApi.SetDeviceProperty(_path, (prop & UOB.Z) == UOB.Z);
		}

		/// <summary>
		/// Finds a Volume child anywhere below this node and compares this node's interface class
		/// with that child's base class GUID. Returns false without physical id support or when
		/// there is no Volume child.
		/// </summary>
		public bool IsVolume()
		{
			if (Platform.PhysicalIdSupportAvailable)
			{
				IDeviceInterfaceNode volume = Children.Query(KnownDeviceGuids.Volume, true);
				if (volume != null)
				{
					return DeviceClassHelper.IsClassMatch(_interfaceClass, volume.BaseClassGuid);
				}
			}
			return false;
		}

		/// <summary>
		/// An empty GUID matches on vid, pid and mi together; a non-empty GUID matches through
		/// MatchesDevice(Guid) only and ignores the numbers. Example: (Guid.Empty, 0x1234, 0x5678,
		/// 0) matches a node whose _vid, _pid and _mi are 0x1234, 0x5678 and 0.
		/// </summary>
		public virtual bool MatchesDevice(Guid deviceId, int vid, int pid, int mi)
		{
			if (deviceId.CompareTo(Guid.Empty) == 0 && vid == _vid && pid == _pid && mi == _mi)
			{
				return true;
			}
			if (deviceId.CompareTo(Guid.Empty) != 0)
			{
				return MatchesDevice(deviceId);
			}
			return false;
		}

		/// <summary>
		/// True when any present interface of class deviceId has this node's path, ignoring case;
		/// otherwise true only when this node's own device GUID equals deviceId.
		/// </summary>
		public bool MatchesDevice(Guid deviceId)
		{
			IEnumerable<SetupApi.DeviceInterfaceInfo> enumerable = SetupApi.FindDeviceInterfaces(deviceId, null, true, true, true);
			foreach (SetupApi.DeviceInterfaceInfo item in enumerable)
			{
				if (string.Equals(item.Path, _path, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return deviceId == DeviceGuidRaw;
		}

		/// <summary>
		/// This overload and the narrower ones below require every number given to equal the stored
		/// one.
		/// </summary>
		public bool MatchesDevice(int vid, int pid, int mi)
		{
			if (vid == _vid && pid == _pid)
			{
				return mi == _mi;
			}
			return false;
		}

		public bool MatchesDevice(int vid, int pid)
		{
			if (vid == _vid)
			{
				return pid == _pid;
			}
			return false;
		}

		public bool MatchesDevice(int vid)
		{
			return vid == _vid;
		}

		/// <summary>
		/// Reads the hardware ids from SetupApi on each call rather than from _hwIds, and compares
		/// them ignoring case.
		/// </summary>
		public bool MatchesHardwareId(string deviceType)
		{
			string[] array = SetupApi.GetHardwareIds(_path);
			foreach (string text in array)
			{
				if (string.Compare(text, deviceType, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true with no change when some USB interface path equals the current path
		/// exactly. Otherwise the first interface whose node equals this one under Equals becomes
		/// the new path and the node reloads. Returns false for an empty path or when nothing
		/// matches, which is how DeviceNodeCollection.Refresh decides whether to retry.
		/// </summary>
		public bool UpdatePath()
		{
			if (!string.IsNullOrEmpty(_path))
			{
				IEnumerable<SetupApi.DeviceInterfaceInfo> enumerable = SetupApi.GetDeviceInterfaces(Guid.Empty, "USB", true);
				foreach (SetupApi.DeviceInterfaceInfo item in enumerable)
				{
					if (string.Equals(item.Path, _path))
					{
						return true;
					}
					if (MatchesDevice(item.Path))
					{
						_path = item.Path;
						UpdateDevICEMgrInfo();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Paths equal ignoring case match at once; otherwise a temporary node is built for path,
		/// which loads its own information, and compared with Equals.
		/// </summary>
		public bool MatchesDevice(string path)
		{
			bool result = string.Equals(_path, path, StringComparison.InvariantCultureIgnoreCase);
			if (!result)
			{
				QueryDeviceMgr queryDeviceMgr = new QueryDeviceMgr(path);
				result = Equals(queryDeviceMgr);
			}
			return result;
		}

		public string DeviceId
		{
			get
			{
				return _path;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
		}

		public int InterfaceProtocol
		{
			get
			{
				return _interfaceProtocol;
			}
		}

		public int ConfigurationValue
		{
			get
			{
				return _configurationValue;
			}
		}

		public int InterfaceNumber
		{
			get
			{
				return _interfaceNumber;
			}
		}

		public string DriverKey
		{
			get
			{
				return _driverKey;
			}
		}

		public string ContainerId
		{
			get
			{
				return _containerId;
			}
		}

		public string SerialNumber
		{
			get
			{
				return _serialNumber;
			}
		}

		public string LocationPath
		{
			get
			{
				return _locationPath;
			}
		}

		/// <summary>
		/// Looks for the Device child recursively. When it is absent, updates this node once
		/// without clearing cached data and searches again, returning null if it is still missing.
		/// </summary>
		public IDeviceInterfaceNode DeviceInstance
		{
			get
			{
				IDeviceInterfaceNode node = Children.Query(KnownDeviceGuids.Device, true);
				if (node == null)
				{
					Update(false);
					node = Children.Query(KnownDeviceGuids.Device, true);
				}
				return node;
			}
		}

		/// <summary>
		/// Unlike DeviceInstance, does not update when the Device child is missing; it returns the
		/// empty string instead.
		/// </summary>
		public string DeviceInstanceId
		{
			get
			{
				IDeviceInterfaceNode node = Children.Query(KnownDeviceGuids.Device, true);
				if (node != null)
				{
					return node.InstanceIdentifier;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// With physical id support this is the Device child's id, or the node's own path when
		/// there is no such child. Without that support it is a string built from interface fields,
		/// with the hex slots filled from subclass, protocol and number: class 8, subclass 6,
		/// protocol 0x50 and number 0 give "(8)-&gt;vid_0006&amp;pid_0050&amp;mi_0000".
		/// </summary>
		public string DeviceInstancePath
		{
			get
			{
				if (Platform.PhysicalIdSupportAvailable)
				{
					IDeviceInterfaceNode node = Children.Query(KnownDeviceGuids.Device, true);
					if (node != null)
					{
						return node.DeviceId;
					}
				}
				else
				{
					string format = "({0})->vid_{1:X4}&pid_{2:X4}&mi_{3:X4}";
					object[] args = new object[4];
					args[0] = InterfaceClass;
					args[1] = InterfaceSubclass;
					args[2] = _interfaceProtocol;
					args[3] = _interfaceNumber;
					return string.Format(format, args);
				}
				return _path;
			}
		}

		public string InterfaceFriendlyName
		{
			get
			{
				// Queried from SetupApi on every read, as is InstanceIdentifier.
				return SetupApi.GetInterfaceFriendlyName(_path);
			}
		}

		public string InstanceIdentifier
		{
			get
			{
				return SetupApi.GetInstanceIdentifier(_path);
			}
		}

		/// <summary>
		/// Loaded on first use and cached; an empty result is fetched again on the next read.
		/// ClassGuid and BaseClassGuid below work the same way.
		/// </summary>
		public string PNPClass
		{
			get
			{
				if (string.IsNullOrEmpty(_pnpClass))
				{
					_pnpClass = SetupApi.GetPnpClass(_path);
				}
				return _pnpClass;
			}
		}

		public string ClassGuid
		{
			get
			{
				if (string.IsNullOrEmpty(_classGuid))
				{
					_classGuid = SetupApi.GetClassGuid(_path);
				}
				return _classGuid;
			}
		}

		public string BaseClassGuid
		{
			get
			{
				if (string.IsNullOrEmpty(_baseClassGuid))
				{
					_baseClassGuid = SetupApi.GetBaseClassGuid(_path);
				}
				return _baseClassGuid;
			}
		}

		/// <summary>
		/// Not cached: every read queries SetupApi, as with DeviceGuidRaw.
		/// </summary>
		public string DeviceGuid
		{
			get
			{
				return SetupApi.GetDeviceGuid(_path);
			}
		}

		public Guid DeviceGuidRaw
		{
			get
			{
				return SetupApi.GetDeviceGuidRaw(_path);
			}
		}

		public int InterfaceClass
		{
			get
			{
				return _interfaceClass;
			}
		}

		public int InterfaceSubclass
		{
			get
			{
				return _interfaceSubclass;
			}
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the stored list.
		/// </summary>
		public string[] HardwareIds
		{
			get
			{
				return _hwIds.ToArray();
			}
		}

		public int VID
		{
			get
			{
				return _vid;
			}
		}

		public int PID
		{
			get
			{
				return _pid;
			}
		}

		public int MI
		{
			get
			{
				return _mi;
			}
		}

		public DriveInfo[] Drives
		{
			get
			{
				return SetupApi.GetDrives(DeviceId);
			}
		}

		public DriveInfo[] PhysicalDrives
		{
			get
			{
				return SetupApi.GetPhysicalDrives(DeviceId);
			}
		}

		public DeviceNodeStatus DeviceState
		{
			get
			{
				return SetupApi.GetDeviceStatus(_path);
			}
		}

		/// <summary>
		/// False for DeviceNotThere, Disabled, HeldForEject and WillBeRemoved, and true for every
		/// other state. The state is read afresh on each call.
		/// </summary>
		public bool IsDeviceAvailable
		{
			get
			{
				DeviceNodeStatus deviceState = DeviceState;
				bool result;
				if (deviceState != DeviceNodeStatus.DeviceNotThere)
				{
					switch (deviceState)
					{
					default:
						result = deviceState != DeviceNodeStatus.WillBeRemoved;
						break;
					case DeviceNodeStatus.Disabled:
					case DeviceNodeStatus.HeldForEject:
						result = false;
						break;
					}
				}
				else
				{
					result = false;
				}
				return result;
			}
		}

		public KOB DeviceCapabilities
		{
			get
			{
				return SetupApi.GetCapabilities(_path);
			}
		}

		/// <summary>
		/// Returns FOB.I when the bus information cannot be read.
		/// </summary>
		public FOB BusType
		{
			get
			{
				SetupApi.BusInfo busInfo = default(SetupApi.BusInfo);
				if (SetupApi.TryGetBusInfo(_path, ref busInfo))
				{
					return busInfo.Type;
				}
				return FOB.I;
			}
		}

		public COB ProblemCode
		{
			get
			{
				return SetupApi.GetProblemCode(_path);
			}
		}

		/// <summary>
		/// Created on first access; the collection's constructor enumerates the children right
		/// away.
		/// </summary>
		public DeviceNodeCollection Children
		{
			get
			{
				if (_children == null)
				{
					_children = new DeviceNodeCollection(this);
				}
				return _children;
			}
		}

		/// <summary>
		/// Explicit interface implementation that returns the same collection.
		/// </summary>
		IDeviceNodeCollection IDeviceInterfaceNode.Children
		{
			get
			{
				return Children;
			}
		}
	}
	public partial class DeviceNodeCollection : IDeviceNodeCollection, ICollection, IEnumerable
	{
		/// <summary>
		/// The node whose children are listed. When it is null, Refresh does nothing and the
		/// queries search only the stored items.
		/// </summary>
		private IDeviceInterfaceNode _rootDevice;

		/// <summary>
		/// Current children; Refresh, CopyTo and the Query methods guard it with the list's
		/// SyncRoot.
		/// </summary>
		private List<IDeviceInterfaceNode> _items;

		/// <summary>
		/// Enumerates right away, so building a collection already performs a device query.
		/// </summary>
		public DeviceNodeCollection(IDeviceInterfaceNode rootDevice)
		{
			_rootDevice = rootDevice;
			_items = new List<IDeviceInterfaceNode>();
			Refresh();
		}

		/// <summary>
		/// Rebuilds the list, reusing existing nodes by device id so that their state survives. If
		/// enumeration returns null, it retries after re-locating the root's path and gives up when
		/// the root cannot be found or its path does not change.
		/// </summary>
		public void Refresh()
		{
			if (_rootDevice == null)
			{
				return;
			}
			Monitor.Enter(SyncRoot);
			try
			{
				// Old nodes indexed by id; when two share an id, the first one is kept for reuse.
				Dictionary<string, IDeviceInterfaceNode> dictionary = new Dictionary<string, IDeviceInterfaceNode>();
				foreach (IDeviceInterfaceNode item in _items)
				{
					if (!dictionary.ContainsKey(item.DeviceId))
					{
						dictionary.Add(item.DeviceId, item);
					}
				}
				// The list is emptied before enumeration, so if no enumeration succeeds the
				// collection ends up empty.
				_items.Clear();
				while (true)
				{
					IEnumerable<SafeHandle> enumerable = SetupApi.GetChildDevices(_rootDevice.DeviceId, true);
					if (enumerable != null)
					{
						foreach (SafeHandle item2 in enumerable)
						{
							// Children without a device id are skipped.
							string text = SetupApi.GetDeviceId(item2);
							if (string.IsNullOrEmpty(text))
							{
								continue;
							}
							IDeviceInterfaceNode value;
							if (dictionary.TryGetValue(text, out value))
							{
								// A reused node updates itself, which also refreshes its own
								// children, so a refresh reaches down through reused nodes. New
								// nodes enumerate their children only when those are first
								// requested.
								value.Update(false);
							}
							else
							{
								value = new QueryDeviceMgr(text);
							}
							_items.Add(value);
						}
						break;
					}
					// Retry only when UpdatePath found the root and gave it a different path;
					// otherwise the loop would repeat the same failing enumeration without end.
					string previousId = _rootDevice.DeviceId;
					if (!_rootDevice.UpdatePath() || string.Equals(previousId, _rootDevice.DeviceId))
					{
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Returns the root when its id matches, then searches depth-first, checking each item and
		/// its subtree before the next sibling. Ids compare ignoring case. Searching a subtree asks
		/// each node for its Children, which may enumerate them for the first time.
		/// </summary>
		public IDeviceInterfaceNode Query(string deviceId, bool recursive)
		{
			if (_rootDevice != null && string.Equals(_rootDevice.DeviceId, deviceId, StringComparison.OrdinalIgnoreCase))
			{
				return _rootDevice;
			}
			Monitor.Enter(SyncRoot);
			try
			{
				foreach (IDeviceInterfaceNode item in _items)
				{
					IDeviceInterfaceNode node = item;
					if (string.Compare(node.DeviceId, deviceId, true) == 0)
					{
						return node;
					}
					if (recursive)
					{
						node = node.Children.Query(deviceId, recursive);
						if (node != null)
						{
							return node;
						}
					}
				}
				return null;
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Same depth-first order as the id search, matching vid, pid and mi through MatchesDevice.
		/// </summary>
		public IDeviceInterfaceNode Query(int vid, int pid, int mi, bool recursive)
		{
			if (_rootDevice != null && _rootDevice.MatchesDevice(vid, pid, mi))
			{
				return _rootDevice;
			}
			Monitor.Enter(SyncRoot);
			try
			{
				foreach (IDeviceInterfaceNode item in _items)
				{
					IDeviceInterfaceNode node = item;
					if (node.MatchesDevice(vid, pid, mi))
					{
						return node;
					}
					if (recursive)
					{
						node = node.Children.Query(vid, pid, mi, recursive);
						if (node != null)
						{
							return node;
						}
					}
				}
				return null;
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Depth-first search using the rule of MatchesDevice(Guid, int, int, int): match the GUID
		/// when it is not empty, otherwise the three numbers.
		/// </summary>
		public IDeviceInterfaceNode Query(Guid id, int vid, int pid, int mi, bool recursive)
		{
			if (_rootDevice != null && _rootDevice.MatchesDevice(id, vid, pid, mi))
			{
				return _rootDevice;
			}
			Monitor.Enter(SyncRoot);
			try
			{
				foreach (IDeviceInterfaceNode item in _items)
				{
					IDeviceInterfaceNode node = item;
					if (node.MatchesDevice(id, vid, pid, mi))
					{
						return node;
					}
					if (recursive)
					{
						node = node.Children.Query(id, vid, pid, mi, recursive);
						if (node != null)
						{
							return node;
						}
					}
				}
				return null;
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		public IDeviceInterfaceNode Query(Guid id, bool recursive)
		{
			return Query(id, recursive, true);
		}

		/// <summary>
		/// Items are cast to QueryDeviceMgr, so every stored item must be one; Refresh adds only
		/// such nodes. Subtree searches pass searchParents as false, so the fallback below runs
		/// only at the level first called.
		/// </summary>
		public IDeviceInterfaceNode Query(Guid id, bool recursive, bool searchParents)
		{
			if (_rootDevice != null && id == _rootDevice.DeviceGuidRaw)
			{
				return _rootDevice;
			}
			Monitor.Enter(SyncRoot);
			try
			{
				foreach (IDeviceInterfaceNode item in _items)
				{
					QueryDeviceMgr deviceNode = (QueryDeviceMgr)item;
					if (deviceNode.DeviceGuidRaw == id)
					{
						return deviceNode;
					}
					if (recursive)
					{
						IDeviceInterfaceNode node = deviceNode.Children.Query(id, recursive, false);
						if (node != null)
						{
							return node;
						}
					}
				}
				// Fallback: enumerate the present interfaces of class id and look up each path,
				// checking the root first. Monitor is re-entrant, so the nested Query call can
				// take the same lock.
				if (searchParents)
				{
					if (id != Guid.Empty)
					{
						IEnumerable<SetupApi.DeviceInterfaceInfo> enumerable = SetupApi.FindDeviceInterfaces(id, null, true, true, true);
						foreach (SetupApi.DeviceInterfaceInfo item2 in enumerable)
						{
							if (_rootDevice != null)
							{
								if (string.Equals(item2.Path, _rootDevice.DeviceId, StringComparison.OrdinalIgnoreCase))
								{
									return _rootDevice;
								}
							}
							IDeviceInterfaceNode node2 = Query(item2.Path, true);
							if (node2 != null)
							{
								return node2;
							}
						}
					}
				}
				return null;
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Reads without taking the lock, as do GetChildren, Count and GetEnumerator.
		/// </summary>
		public IDeviceInterfaceNode this[int i]
		{
			get
			{
				return _items[i];
			}
		}

		/// <summary>
		/// Copies under the lock, so a Refresh on another thread cannot change the list during the
		/// copy.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			Monitor.Enter(SyncRoot);
			try
			{
				((ICollection)_items).CopyTo(array, index);
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Returns a copy of the current items.
		/// </summary>
		public IDeviceInterfaceNode[] GetChildren()
		{
			return _items.ToArray();
		}

		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				// Reports the inner List's value, which is false; callers that need consistency
				// lock SyncRoot, as the methods above do.
				return ((ICollection)_items).IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return ((ICollection)_items).SyncRoot;
			}
		}

		/// <summary>
		/// Enumerates the live list; under List&lt;T&gt; rules, changing the list during
		/// enumeration makes the enumerator throw.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
