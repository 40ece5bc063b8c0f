namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// A device that a connection factory found and that can be listed before any connection to
	/// it is made (AndroidConnectionFactory.AddAdb fills a list of them).
	/// </summary>
	public abstract class Device
	{
	}
}
