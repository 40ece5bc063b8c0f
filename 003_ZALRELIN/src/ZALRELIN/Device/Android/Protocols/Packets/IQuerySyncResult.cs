using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
	/// <summary>A query sent to the helper app (Connection.Query), as a task: its reply and how it ended.</summary>
	public interface IQuerySyncResult : XJN
	{
		IQResponseEventArgs ResponseSyncArgs { get; }

		IQResponseType ResponseType { get; }
	}
}
