using System;
using UR = ZALRELIN.Device.Android.Connection;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// App requests of the app service (IO) and its apps (AppInfo), over the built app requests
	/// DER: the app's record, its icon, its move to the SD card, the running apps. AppInfo's
	/// details and stop (WR.Z, WR.DL by package) send queries whose names are only in the hidden
	/// table at no known offset, so they fail plainly; the paged app list (WR.Z by count, the app
	/// list AO's first load) is DER's app info query by page.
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
	
		/// <summary>
		/// The phone's apps in pages of count (AO's first load; each page goes to the response
		/// handler, its progress to the page handler): the app info query that AO's other table
		/// kind sends for its list, with the same read action and system flag.
		/// </summary>
		internal static IQuerySyncResult Z(UR client, int count, IQResponseEventHandler responseHandler, VJP progress, SyncCompletedHandler completed, object state)
		{
			return client.Query(new IQPacket(IQPacketType.get, new AppInfoQuery(MediaAction.read, count, true)), responseHandler, progress, completed, state);
		}

		/// <summary>The app's details (AppInfo.RequestDetails, its storage list's Reload, the hub's app list).</summary>
		internal static IQuerySyncResult Z(UR client, string packageName, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("The app details query name is unknown (it is only in the hidden string table).");
		}

		/// <summary>Stops the app (AppInfo.Stop).</summary>
		internal static IQuerySyncResult DL(UR client, string packageName, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("The app stop query name is unknown (it is only in the hidden string table).");
		}
	}
}
