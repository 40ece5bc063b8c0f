namespace ZALRELIN.Threading
{
	/// <summary>A task a caller can wait for; the connection's requests name it beside XJN.</summary>
	public interface IWaitable
	{
	}
}
