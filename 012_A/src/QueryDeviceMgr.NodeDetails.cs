namespace A
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using System.Text.RegularExpressions;
	using ZALRELIN.Device;

	/// <summary>
	/// The half of QueryDeviceMgr that reads a node's details, and its GOB face (the obfuscated
	/// driver node that LPB and the connections read).
	/// </summary>
	public partial class QueryDeviceMgr
	{
		private static readonly Regex UsbId = new Regex(@"(vid|pid|mi)_([0-9a-f]+)", RegexOptions.IgnoreCase);

		private static readonly Regex UsbClass = new Regex(@"class_([0-9a-f]{2})(&subclass_([0-9a-f]{2}))?(&prot_([0-9a-f]{2}))?", RegexOptions.IgnoreCase);

		/// <summary>
		/// Reads the node's identity anew from its path: VID, PID and MI from the id, the serial
		/// from its last part (a device's own id, not one Windows made up, which holds '&amp;'), the
		/// rest from the system. The empty path (the root of the device tree) holds none of these.
		/// </summary>
		private void UpdateDevICEMgrInfo()
		{
			_vid = _pid = _mi = _interfaceNumber = 0;
			_interfaceClass = _interfaceSubclass = _interfaceProtocol = 0;
			_description = _driverKey = _containerId = _serialNumber = _locationPath = null;
			_classGuid = _pnpClass = _baseClassGuid = null;
			_hwIds.Clear();
			if (string.IsNullOrEmpty(_path))
			{
				return;
			}
			string id = SetupApi.ToInstanceId(_path);
			foreach (Match match in UsbId.Matches(id))
			{
				int value = int.Parse(match.Groups[2].Value, NumberStyles.HexNumber);
				switch (match.Groups[1].Value.ToLowerInvariant())
				{
				case "vid":
					_vid = value;
					break;
				case "pid":
					_pid = value;
					break;
				default:
					_mi = _interfaceNumber = value;
					break;
				}
			}
			string[] parts = id.Split('\\');
			if (parts.Length > 2 && parts[parts.Length - 1].IndexOf('&') < 0)
			{
				_serialNumber = parts[parts.Length - 1];
			}
			_description = SetupApi.GetDescription(_path);
			_driverKey = SetupApi.GetDriverKey(_path);
			_containerId = SetupApi.GetContainerId(_path);
			_locationPath = SetupApi.GetLocationPath(_path);
			foreach (string hwId in SetupApi.GetHardwareIds(_path))
			{
				AddHardwareId(hwId);
			}
			foreach (string compatibleId in SetupApi.GetCompatibleIds(_path))
			{
				Match match = UsbClass.Match(compatibleId);
				if (match.Success)
				{
					_interfaceClass = int.Parse(match.Groups[1].Value, NumberStyles.HexNumber);
					_interfaceSubclass = match.Groups[3].Success ? int.Parse(match.Groups[3].Value, NumberStyles.HexNumber) : 0;
					_interfaceProtocol = match.Groups[5].Success ? int.Parse(match.Groups[5].Value, NumberStyles.HexNumber) : 0;
					break;
				}
			}
		}

		// GOB, as its callers read it: BL the node id, NL the serial, SL the maker, XL the
		// description, YL the USB location, UL/DW/OL VID, PID and MI, WW/QW/BW the interface class,
		// subclass and protocol, JL the device under this node, MW the children, PW the state.

		public string BL { get { return DeviceId; } }

		public string SL { get { return string.IsNullOrEmpty(_path) ? null : SetupApi.GetManufacturer(_path); } }

		public string XL { get { return Description; } }

		public string NL { get { return SerialNumber; } }

		public string IL { get { return DriverKey; } }

		public string HL { get { return ContainerId; } }

		public string ZL { get { return DeviceInstanceId; } }

		public string YL { get { return LocationPath; } }

		public string GL { get { return DeviceInstancePath; } }

		public string EL { get { return InstanceIdentifier; } }

		public string KL { get { return PNPClass; } }

		public Guid FL { get { return DeviceGuidRaw; } }

		public int UL { get { return VID; } }

		public int DW { get { return PID; } }

		public string VL { get { return ClassGuid; } }

		public int OL { get { return MI; } }

		public int PL { get { return ConfigurationValue; } }

		public string[] LW { get { return HardwareIds; } }

		public int WW { get { return InterfaceClass; } }

		public int QW { get { return InterfaceSubclass; } }

		public GOB JL { get { return DeviceInstance; } }

		public string AL { get { return BaseClassGuid; } }

		public string TL { get { return DeviceGuid; } }

		public int BW { get { return InterfaceProtocol; } }

		public DriveInfo[] VW { get { return Drives; } }

		public DriveInfo[] OW { get { return PhysicalDrives; } }

		public DeviceNodeStatus PW { get { return DeviceState; } }

		public bool SW { get { return IsDeviceAvailable; } }

		public KOB IW { get { return DeviceCapabilities; } }

		public YOB MW { get { return Children; } }

		public FOB XW { get { return BusType; } }

		public COB NW { get { return ProblemCode; } }

		public void I(bool I)
		{
			Update(I);
		}

		public XJN Z(EOB I)
		{
			return CreateWMFInterface(I);
		}

		public bool DL(UOB I)
		{
			return SetProperty(I);
		}

		// LL(Guid, class, subclass, protocol) and LL(class, subclass, protocol): LPB, their one
		// caller, passes a USB interface class triple (OE reads it as WW/QW/BW), not VID/PID/MI.
		public bool LL(Guid I, int Z, int DL, int LL)
		{
			return I == Guid.Empty ? this.LL(Z, DL, LL) : MatchesDevice(I);
		}

		public bool LL(int I, int Z, int DL)
		{
			return InterfaceClass == I && InterfaceSubclass == Z && InterfaceProtocol == DL;
		}

		public bool LL(int I, int Z)
		{
			return MatchesDevice(I, Z);
		}

		public bool LL(int I)
		{
			return MatchesDevice(I);
		}

		public bool LL(string I)
		{
			return MatchesDevice(I);
		}

		public bool LL(Guid I)
		{
			return MatchesDevice(I);
		}

		public bool WL()
		{
			return IsVolume();
		}

		public bool QL(string I)
		{
			return MatchesHardwareId(I);
		}
	}

	/// <summary>The YOB face of the child list (the searches LPB and the connections call).</summary>
	public partial class DeviceNodeCollection
	{
		GOB YOB.I(string I, bool Z)
		{
			return Query(I, Z);
		}

		GOB YOB.I(int I, int Z, int DL, bool LL)
		{
			return Find(node => node.LL(I, Z, DL), LL);
		}

		GOB YOB.I(Guid I, bool Z)
		{
			return Query(I, Z);
		}

		GOB YOB.I(Guid I, int Z, int DL, int LL, bool WL)
		{
			return Find(node => node.LL(I, Z, DL, LL), WL);
		}

		/// <summary>The class-triple searches as LPB calls them (see GOB.LL): depth first, the
		/// root first, like Query.</summary>
		private GOB Find(Predicate<GOB> match, bool recursive)
		{
			if (_rootDevice != null && match(_rootDevice))
			{
				return _rootDevice;
			}
			lock (SyncRoot)
			{
				foreach (IDeviceInterfaceNode item in _items)
				{
					if (match(item))
					{
						return item;
					}
					GOB node = recursive ? ((DeviceNodeCollection)item.Children).Find(match, true) : null;
					if (node != null)
					{
						return node;
					}
				}
				return null;
			}
		}

		GOB YOB.this[int I]
		{
			get { return this[I]; }
		}

		void YOB.DL()
		{
			Refresh();
		}
	}
}
