using System;
using UR = ZALRELIN.Device.Android.Connection;
using System.Threading;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// Device requests of the hub and its services: a work item run as a task (the hub's
	/// connection check) and the phone's statistics (the note service EM), the latter over the
	/// built DeviceInfoRequests. The storage requests FileManager also calls here (PR.I, WL, QL)
	/// send queries whose names are only in the hidden table at no known offset: they fail plainly.
	/// </summary>
	internal static class PR
	{
		/// <summary>Runs the callback on the thread pool as a task (the hub's ScheduleConnectionCheck).</summary>
		internal static XJN LL(WaitCallback callback, object callbackState, SyncCompletedHandler completed, object state)
		{
			return YMN.FromThreadPool(string.Empty, callback, callbackState, completed, state);
		}

		/// <summary>The phone's counts and sizes (StatisticsResponse).</summary>
		internal static XJN Z(UR client, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			return DeviceInfoRequests.GetStatistics(client, responseHandler, completed, state);
		}
	
		/// <summary>The phone's storages (FileManager.SyncStorageInfo).</summary>
		internal static XJN I(UR client, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("The storage info query name is unknown (it is only in the hidden string table).");
		}

		/// <summary>The storages' sizes (FileManager.GetStorageInfo).</summary>
		internal static XJN WL(UR client, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("The storage size query name is unknown (it is only in the hidden string table).");
		}

		/// <summary>Opens the SD card (FileManager.OpenSDCard).</summary>
		internal static XJN QL(UR client, IQResponseEventHandler responseHandler, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("The SD card query name is unknown (it is only in the hidden string table).");
		}
	}
}
