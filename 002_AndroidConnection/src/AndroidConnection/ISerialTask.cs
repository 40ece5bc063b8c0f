namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// A task that watches a device by its adb serial and follows a change of it.
	/// </summary>
	public interface ISerialTask
	{
		string Serial { get; set; }
	}
}
