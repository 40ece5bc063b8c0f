using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ZALRELIN.Device.Interop
{
	/// <summary>
	/// IUSBIOInterface over a Windows device path (kernel32 CreateFile and DeviceIoControl): a
	/// control request goes to the driver as its 8-byte setup packet followed by the data. Written
	/// from its caller (001's AppleMobileDevice, recovery mode commands); Windows only.
	/// </summary>
	public class USBIOInterface : IUSBIOInterface
	{
		private const uint GenericRead = 0x80000000;
		private const uint GenericWrite = 0x40000000;
		private const uint ShareReadWrite = 3;
		private const uint OpenExisting = 3;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern SafeFileHandle CreateFile(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool DeviceIoControl(SafeFileHandle device, uint controlCode, byte[] input, int inputSize, byte[] output, int outputSize, out int returned, IntPtr overlapped);

		private readonly string devicePath;
		private SafeFileHandle handle;

		private USBIOInterface(string devicePath)
		{
			this.devicePath = devicePath;
		}

		public static IUSBIOInterface CreateInstance(string devicePath)
		{
			return new USBIOInterface(devicePath);
		}

		public bool Open()
		{
			handle = CreateFile(devicePath, GenericRead | GenericWrite, ShareReadWrite, IntPtr.Zero, OpenExisting, 0, IntPtr.Zero);
			return !handle.IsInvalid;
		}

		public void Close()
		{
			if (handle != null)
			{
				handle.Dispose();
				handle = null;
			}
		}

		public bool IOCtl(uint controlCode, byte requestType, byte request, ushort value, ushort index, byte[] buffer, int offset, int count)
		{
			byte[] input = new byte[8 + count];
			input[0] = requestType;
			input[1] = request;
			BitConverter.GetBytes(value).CopyTo(input, 2);
			BitConverter.GetBytes(index).CopyTo(input, 4);
			BitConverter.GetBytes((ushort)count).CopyTo(input, 6);
			Array.Copy(buffer, offset, input, 8, count);
			int returned;
			return DeviceIoControl(handle, controlCode, input, input.Length, null, 0, out returned, IntPtr.Zero);
		}
	}
}
