namespace ZALRELIN.Device.IOS.Protocols
{
	public enum AFCLinkType
	{
		Hard = 1,
		Symbol,
	}
}
