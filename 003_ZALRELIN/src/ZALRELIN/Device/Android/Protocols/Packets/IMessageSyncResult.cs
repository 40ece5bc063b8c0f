using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
	/// <summary>A message posted to the helper app (Connection.Post), as a task: its reply and how it ended.</summary>
	public interface IMessageSyncResult : XJN
	{
		MsgResponseEventArgs ResponseSyncArgs { get; }

		MsgResponseType ResponseType { get; }
	}
}
