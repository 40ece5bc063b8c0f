namespace ZALRELIN.Device.IOS.Protocols
{
	public enum AFCLockOperation
	{
		Shared = 5,
		Exclusive = 6,

		Unlock = 12
	}
}
