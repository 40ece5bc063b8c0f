namespace ZALRELIN.Device.Android.Protocols.Packets
{
	/// <summary>The options of the file scan (FileScanQuery); its one caller passes Default.</summary>
	public enum ScanOptions
	{
		Default = 0
	}
}
