using UR = ZALRELIN.Device.Android.Connection;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// App requests of the app service (IO) and its apps (AppInfo), over the built app requests
	/// DER: the app's record, its icon, its move to the SD card, the running apps. AppInfo's
	/// details and stop (WR.Z, WR.DL by package) and the paged app list (WR.Z by count) are not
	/// written: no built request says which query they send.
	/// </summary>
	internal static class WR
	{
		/// <summary>The app's record (AppInfo's refresh reads it as InstallAppResponse).</summary>
		internal static IQuerySyncResult I(UR client, string packageName, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			return client.GetAppInfo(packageName, responseHandler, completed, state);
		}

		/// <summary>The apps running on the phone (IO).</summary>
		internal static IQuerySyncResult I(UR client, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			return client.GetRunningApp(responseHandler, completed, state);
		}

		/// <summary>The app's icon (AppInfo.SaveIcon).</summary>
		internal static IQuerySyncResult LL(UR client, string packageName, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			return client.GetAppIcon(packageName, responseHandler, completed, state);
		}

		/// <summary>Moves the app between the phone's memory and its SD card.</summary>
		internal static IQuerySyncResult QL(UR client, string packageName, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			return client.MoveApp(packageName, responseHandler, completed, state);
		}
	}
}
