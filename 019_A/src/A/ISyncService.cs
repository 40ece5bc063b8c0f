/*
 * Starts a synchronization with a completion callback and reports state changes.
 */
namespace A
{
	public interface ISyncService
	{
		KIP Info{get;}
		XJN StartSync(ZALRELIN.Device.SyncCompletedHandler callback);
		event UIP StateChanged;
		EIP Settings{get;}
	}
};
