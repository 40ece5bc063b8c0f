namespace ZALRELIN.Device.Interop
{
	/// <summary>
	/// A USB device opened by its device path, to which control requests are sent (001's
	/// AppleMobileDevice talks to a device in recovery mode through it). Written from that caller.
	/// </summary>
	public interface IUSBIOInterface
	{
		bool Open();

		void Close();

		bool IOCtl(uint controlCode, byte requestType, byte request, ushort value, ushort index, byte[] buffer, int offset, int count);
	}
}
