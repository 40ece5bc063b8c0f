namespace A
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;
	using Microsoft.Win32.SafeHandles;
	using ZALRELIN.Device;

	/// <summary>
	/// Reads the Windows device tree for QueryDeviceMgr through setupapi.dll and cfgmgr32.dll.
	/// A node is named by its device instance id ("USB\VID_05AC&amp;PID_12A8\serial"); an interface
	/// path ("\\?\usb#vid_05ac&amp;pid_12a8#serial#{guid}") is taken as the instance id it names.
	/// Off Windows the imports are missing, and the first call throws DllNotFoundException.
	/// </summary>
	public static class SetupApi
	{
		/// <summary>One device that exposes an interface. Path is the device's instance id, the
		/// form the nodes are named by, so that it compares with DeviceId.</summary>
		public struct DeviceInterfaceInfo
		{
			public string Path;

			public string InterfacePath;
		}

		public struct BusInfo
		{
			public FOB Type;
		}

		private sealed class DevNodeHandle : SafeHandle
		{
			public DevNodeHandle(int devInst)
				: base(IntPtr.Zero, true)
			{
				SetHandle(new IntPtr(devInst));
			}

			public override bool IsInvalid
			{
				get { return handle == IntPtr.Zero; }
			}

			// A devnode number is no resource: nothing to free.
			protected override bool ReleaseHandle()
			{
				return true;
			}
		}

		private const int DIGCF_PRESENT = 0x2, DIGCF_ALLCLASSES = 0x4, DIGCF_PROFILE = 0x8, DIGCF_DEVICEINTERFACE = 0x10;
		private const int SPDRP_DEVICEDESC = 0x0, SPDRP_HARDWAREID = 0x1, SPDRP_COMPATIBLEIDS = 0x2, SPDRP_CLASS = 0x7, SPDRP_CLASSGUID = 0x8, SPDRP_DRIVER = 0x9, SPDRP_MFG = 0xB, SPDRP_FRIENDLYNAME = 0xC, SPDRP_LEGACYBUSTYPE = 0x16, SPDRP_LOCATION_PATHS = 0x23, SPDRP_BASE_CONTAINERID = 0x24;
		private const int CR_SUCCESS = 0, CR_NO_SUCH_DEVNODE = 0xD, DN_HAS_PROBLEM = 0x400;
		private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x2D1080;
		private static readonly IntPtr InvalidHandle = new IntPtr(-1);
		private static readonly Guid DiskInterface = new Guid("53f56307-b6bf-11d0-94f2-00a0c91efb8b");

		[StructLayout(LayoutKind.Sequential)]
		private struct SP_DEVINFO_DATA
		{
			public int cbSize;
			public Guid ClassGuid;
			public int DevInst;
			public IntPtr Reserved;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SP_DEVICE_INTERFACE_DATA
		{
			public int cbSize;
			public Guid InterfaceClassGuid;
			public int Flags;
			public IntPtr Reserved;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct STORAGE_DEVICE_NUMBER
		{
			public int DeviceType;
			public int DeviceNumber;
			public int PartitionNumber;
		}

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr SetupDiGetClassDevs(IntPtr classGuid, string enumerator, IntPtr hwndParent, int flags);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr SetupDiCreateDeviceInfoList(IntPtr classGuid, IntPtr hwndParent);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool SetupDiOpenDeviceInfo(IntPtr set, string instanceId, IntPtr hwndParent, int flags, ref SP_DEVINFO_DATA data);

		[DllImport("setupapi.dll", SetLastError = true)]
		private static extern bool SetupDiEnumDeviceInfo(IntPtr set, int index, ref SP_DEVINFO_DATA data);

		[DllImport("setupapi.dll", SetLastError = true)]
		private static extern bool SetupDiEnumDeviceInterfaces(IntPtr set, IntPtr devInfo, ref Guid interfaceGuid, int index, ref SP_DEVICE_INTERFACE_DATA data);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr set, ref SP_DEVICE_INTERFACE_DATA data, IntPtr detail, int size, out int required, ref SP_DEVINFO_DATA devInfo);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr set, ref SP_DEVINFO_DATA data, int property, out int regType, byte[] buffer, int size, out int required);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool SetupDiGetDeviceInstanceId(IntPtr set, ref SP_DEVINFO_DATA data, StringBuilder id, int size, out int required);

		[DllImport("setupapi.dll", SetLastError = true)]
		private static extern bool SetupDiDestroyDeviceInfoList(IntPtr set);

		[DllImport("cfgmgr32.dll", CharSet = CharSet.Unicode)]
		private static extern int CM_Locate_DevNode(out int devInst, string deviceId, int flags);

		[DllImport("cfgmgr32.dll")]
		private static extern int CM_Get_Child(out int child, int devInst, int flags);

		[DllImport("cfgmgr32.dll")]
		private static extern int CM_Get_Sibling(out int sibling, int devInst, int flags);

		[DllImport("cfgmgr32.dll")]
		private static extern int CM_Get_Parent(out int parent, int devInst, int flags);

		[DllImport("cfgmgr32.dll", CharSet = CharSet.Unicode)]
		private static extern int CM_Get_Device_ID(int devInst, StringBuilder buffer, int length, int flags);

		[DllImport("cfgmgr32.dll")]
		private static extern int CM_Get_DevNode_Status(out int status, out int problem, int devInst, int flags);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern SafeFileHandle CreateFile(string name, int access, int share, IntPtr security, int creation, int flags, IntPtr template);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool DeviceIoControl(SafeFileHandle device, uint code, IntPtr inBuffer, int inSize, out STORAGE_DEVICE_NUMBER outBuffer, int outSize, out int returned, IntPtr overlapped);

		/// <summary>"\\?\usb#vid_1&amp;pid_2#serial#{guid}" gives "usb\vid_1&amp;pid_2\serial"; an
		/// instance id is returned as it is.</summary>
		internal static string ToInstanceId(string path)
		{
			if (string.IsNullOrEmpty(path) || !path.StartsWith(@"\\?\"))
			{
				return path;
			}
			string id = path.Substring(4);
			int guid = id.LastIndexOf("#{", StringComparison.Ordinal);
			if (guid >= 0)
			{
				id = id.Substring(0, guid);
			}
			return id.Replace('#', '\\');
		}

		/// <summary>The devnode of a path; the root of the tree for an empty one; 0 if absent.</summary>
		private static int Locate(string path, bool presentOnly)
		{
			int devInst;
			string id = ToInstanceId(path);
			return CM_Locate_DevNode(out devInst, string.IsNullOrEmpty(id) ? null : id, presentOnly ? 0 : 1) == CR_SUCCESS ? devInst : 0;
		}

		private static string GetId(int devInst)
		{
			StringBuilder buffer = new StringBuilder(512);
			return CM_Get_Device_ID(devInst, buffer, buffer.Capacity, 0) == CR_SUCCESS ? buffer.ToString() : null;
		}

		/// <summary>Reads one registry property of a device; null when the device or value is absent.</summary>
		private static byte[] ReadProperty(string path, int property)
		{
			IntPtr set = SetupDiCreateDeviceInfoList(IntPtr.Zero, IntPtr.Zero);
			if (set == InvalidHandle)
			{
				return null;
			}
			try
			{
				SP_DEVINFO_DATA data = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) };
				if (!SetupDiOpenDeviceInfo(set, ToInstanceId(path), IntPtr.Zero, 0, ref data))
				{
					return null;
				}
				int regType, required;
				SetupDiGetDeviceRegistryProperty(set, ref data, property, out regType, null, 0, out required);
				if (required <= 0)
				{
					return null;
				}
				byte[] buffer = new byte[required];
				return SetupDiGetDeviceRegistryProperty(set, ref data, property, out regType, buffer, required, out required) ? buffer : null;
			}
			finally
			{
				SetupDiDestroyDeviceInfoList(set);
			}
		}

		private static string[] ReadStrings(string path, int property)
		{
			byte[] value = ReadProperty(path, property);
			if (value == null)
			{
				return new string[0];
			}
			return Encoding.Unicode.GetString(value).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
		}

		internal static string ReadString(string path, int property)
		{
			string[] values = ReadStrings(path, property);
			return values.Length > 0 ? values[0] : string.Empty;
		}

		internal static string GetDescription(string path)
		{
			return ReadString(path, SPDRP_DEVICEDESC);
		}

		internal static string GetManufacturer(string path)
		{
			return ReadString(path, SPDRP_MFG);
		}

		internal static string GetDriverKey(string path)
		{
			return ReadString(path, SPDRP_DRIVER);
		}

		internal static string GetContainerId(string path)
		{
			return ReadString(path, SPDRP_BASE_CONTAINERID);
		}

		internal static string GetLocationPath(string path)
		{
			return ReadString(path, SPDRP_LOCATION_PATHS);
		}

		internal static string[] GetCompatibleIds(string path)
		{
			return ReadStrings(path, SPDRP_COMPATIBLEIDS);
		}

		public static string[] GetHardwareIds(string path)
		{
			return ReadStrings(path, SPDRP_HARDWAREID);
		}

		public static string GetInterfaceFriendlyName(string path)
		{
			return ReadString(path, SPDRP_FRIENDLYNAME);
		}

		public static string GetPnpClass(string path)
		{
			return ReadString(path, SPDRP_CLASS);
		}

		public static string GetClassGuid(string path)
		{
			return ReadString(path, SPDRP_CLASSGUID);
		}

		/// <summary>The setup class of the device's parent.</summary>
		public static string GetBaseClassGuid(string path)
		{
			int parent;
			int devInst = Locate(path, true);
			if (devInst == 0 || CM_Get_Parent(out parent, devInst, 0) != CR_SUCCESS)
			{
				return string.Empty;
			}
			return GetClassGuid(GetId(parent));
		}

		/// <summary>An interface path's interface class; else the device's setup class.</summary>
		public static Guid GetDeviceGuidRaw(string path)
		{
			string text = path ?? string.Empty;
			int start = text.LastIndexOf("#{", StringComparison.Ordinal);
			text = (text.StartsWith(@"\\?\") && start >= 0) ? text.Substring(start + 1) : GetClassGuid(path);
			try
			{
				return string.IsNullOrEmpty(text) ? Guid.Empty : new Guid(text);
			}
			catch (FormatException)
			{
				return Guid.Empty;
			}
		}

		public static string GetDeviceGuid(string path)
		{
			return GetDeviceGuidRaw(path).ToString("B");
		}

		public static string GetInstanceIdentifier(string path)
		{
			int devInst = Locate(path, false);
			return devInst == 0 ? string.Empty : GetId(devInst);
		}

		public static bool TryGetBusInfo(string path, ref BusInfo info)
		{
			byte[] value = ReadProperty(path, SPDRP_LEGACYBUSTYPE);
			if (value == null || value.Length < 4)
			{
				return false;
			}
			info.Type = (FOB)BitConverter.ToInt32(value, 0);
			return true;
		}

		private static bool GetStatus(string path, out int status, out int problem)
		{
			status = problem = 0;
			int devInst = Locate(path, true);
			return devInst != 0 && CM_Get_DevNode_Status(out status, out problem, devInst, 0) == CR_SUCCESS;
		}

		/// <summary>OK for a running node, its problem code when it has one, DeviceNotThere when
		/// it is not present.</summary>
		public static DeviceNodeStatus GetDeviceStatus(string path)
		{
			int status, problem;
			if (!GetStatus(path, out status, out problem))
			{
				return Locate(path, false) == 0 ? DeviceNodeStatus.Unknown : DeviceNodeStatus.DeviceNotThere;
			}
			return (status & DN_HAS_PROBLEM) != 0 ? (DeviceNodeStatus)problem : DeviceNodeStatus.OK;
		}

		/// <summary>The node's DN_* status flags.</summary>
		public static KOB GetCapabilities(string path)
		{
			int status, problem;
			return GetStatus(path, out status, out problem) ? (KOB)status : KOB.I;
		}

		/// <summary>The node's problem number; -1 when it is not present.</summary>
		public static COB GetProblemCode(string path)
		{
			int status, problem;
			return GetStatus(path, out status, out problem) ? (COB)problem : COB.I;
		}

		/// <summary>The direct children of a node (of the tree's root for an empty id); null when
		/// the node is not found.</summary>
		public static IEnumerable<SafeHandle> GetChildDevices(string deviceId, bool presentOnly)
		{
			int devInst = Locate(deviceId, presentOnly);
			if (devInst == 0)
			{
				return null;
			}
			List<SafeHandle> children = new List<SafeHandle>();
			int child;
			if (CM_Get_Child(out child, devInst, 0) == CR_SUCCESS)
			{
				do
				{
					children.Add(new DevNodeHandle(child));
				}
				while (CM_Get_Sibling(out child, child, 0) == CR_SUCCESS);
			}
			return children;
		}

		public static string GetDeviceId(SafeHandle device)
		{
			return GetId(device.DangerousGetHandle().ToInt32());
		}

		public static IEnumerable<DeviceInterfaceInfo> GetDeviceInterfaces(Guid interfaceGuid, string enumerator, bool present)
		{
			return FindDeviceInterfaces(interfaceGuid, enumerator, present, true, false);
		}

		/// <summary>
		/// The devices that expose an interface of the class. An empty class lists every device of
		/// the enumerator (all classes), with no interface path.
		/// </summary>
		public static IEnumerable<DeviceInterfaceInfo> FindDeviceInterfaces(Guid interfaceGuid, string enumerator, bool present, bool deviceInterface, bool currentProfile)
		{
			List<DeviceInterfaceInfo> found = new List<DeviceInterfaceInfo>();
			bool allClasses = interfaceGuid == Guid.Empty;
			int flags = (present ? DIGCF_PRESENT : 0) | (currentProfile ? DIGCF_PROFILE : 0) | (allClasses ? DIGCF_ALLCLASSES : (deviceInterface ? DIGCF_DEVICEINTERFACE : 0));
			GCHandle guid = GCHandle.Alloc(interfaceGuid, GCHandleType.Pinned);
			IntPtr set = SetupDiGetClassDevs(allClasses ? IntPtr.Zero : guid.AddrOfPinnedObject(), enumerator, IntPtr.Zero, flags);
			guid.Free();
			if (set == InvalidHandle)
			{
				return found;
			}
			try
			{
				SP_DEVINFO_DATA device = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) };
				if (allClasses || !deviceInterface)
				{
					for (int i = 0; SetupDiEnumDeviceInfo(set, i, ref device); i++)
					{
						found.Add(new DeviceInterfaceInfo { Path = GetId(device.DevInst) });
					}
					return found;
				}
				SP_DEVICE_INTERFACE_DATA data = new SP_DEVICE_INTERFACE_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA)) };
				for (int i = 0; SetupDiEnumDeviceInterfaces(set, IntPtr.Zero, ref interfaceGuid, i, ref data); i++)
				{
					int required;
					SetupDiGetDeviceInterfaceDetail(set, ref data, IntPtr.Zero, 0, out required, ref device);
					IntPtr detail = Marshal.AllocHGlobal(required);
					try
					{
						// SP_DEVICE_INTERFACE_DETAIL_DATA: cbSize is 8 on 64-bit, 6 on 32-bit.
						Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
						if (SetupDiGetDeviceInterfaceDetail(set, ref data, detail, required, out required, ref device))
						{
							found.Add(new DeviceInterfaceInfo { Path = GetId(device.DevInst), InterfacePath = Marshal.PtrToStringUni(detail + 4) });
						}
					}
					finally
					{
						Marshal.FreeHGlobal(detail);
					}
				}
			}
			finally
			{
				SetupDiDestroyDeviceInfoList(set);
			}
			return found;
		}

		/// <summary>True when node lies below ancestor in the device tree.</summary>
		private static bool IsBelow(string node, int ancestor)
		{
			int devInst = Locate(node, true);
			while (devInst != 0)
			{
				int parent;
				if (CM_Get_Parent(out parent, devInst, 0) != CR_SUCCESS)
				{
					return false;
				}
				if (parent == ancestor)
				{
					return true;
				}
				devInst = parent;
			}
			return false;
		}

		private static bool TryGetDeviceNumber(string path, out STORAGE_DEVICE_NUMBER number)
		{
			number = default(STORAGE_DEVICE_NUMBER);
			using (SafeFileHandle file = CreateFile(path, 0, 3, IntPtr.Zero, 3, 0, IntPtr.Zero))
			{
				int returned;
				return !file.IsInvalid && DeviceIoControl(file, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, out number, Marshal.SizeOf(typeof(STORAGE_DEVICE_NUMBER)), out returned, IntPtr.Zero);
			}
		}

		/// <summary>
		/// The drive letters that lie on the storage of one device: on its disks, or only on the
		/// volumes (partitions) found under it.
		/// </summary>
		private static DriveInfo[] GetDrives(string deviceId, Guid storageInterface, bool matchPartition)
		{
			List<STORAGE_DEVICE_NUMBER> numbers = new List<STORAGE_DEVICE_NUMBER>();
			int devInst = Locate(deviceId, true);
			if (devInst != 0)
			{
				foreach (DeviceInterfaceInfo storage in FindDeviceInterfaces(storageInterface, null, true, true, false))
				{
					STORAGE_DEVICE_NUMBER number;
					if (IsBelow(storage.Path, devInst) && TryGetDeviceNumber(storage.InterfacePath, out number))
					{
						numbers.Add(number);
					}
				}
			}
			List<DriveInfo> drives = new List<DriveInfo>();
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				STORAGE_DEVICE_NUMBER number;
				if (numbers.Count == 0 || !TryGetDeviceNumber(@"\\.\" + drive.Name.TrimEnd('\\'), out number))
				{
					continue;
				}
				if (numbers.Exists(n => n.DeviceType == number.DeviceType && n.DeviceNumber == number.DeviceNumber && (!matchPartition || n.PartitionNumber == number.PartitionNumber)))
				{
					drives.Add(drive);
				}
			}
			return drives.ToArray();
		}

		public static DriveInfo[] GetDrives(string deviceId)
		{
			return GetDrives(deviceId, KnownDeviceGuids.Volume, true);
		}

		public static DriveInfo[] GetPhysicalDrives(string deviceId)
		{
			return GetDrives(deviceId, DiskInterface, false);
		}

		/// <summary>
		/// Nothing in the code calls it (QueryDeviceMgr.SetProperty has no caller), and what it set
		/// cannot be told from the code.
		/// </summary>
		public static bool SetDeviceProperty(string path, bool async)
		{
			throw new NotSupportedException("SetupApi.SetDeviceProperty: the property it set is not known from the code");
		}
	}
}
