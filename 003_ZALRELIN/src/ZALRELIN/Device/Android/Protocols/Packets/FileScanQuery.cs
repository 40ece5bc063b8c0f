using System;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
	/// <summary>
	/// The scan of an uploaded path that FileScanTask (Protocols/AsyncTask/MediaTask.cs) waits on,
	/// written from that call. No file holds its query (the helper app's packets have none; the
	/// media scan of an upload is MediaScanQuery, MediaRequests.ScanMediaFile) and nothing creates
	/// a FileScanTask (the file service AX's upload tasks are FileRetrieveTask, MediaScanTask and
	/// ThumbnailRetriveTask), so it fails plainly.
	/// </summary>
	internal static class FileScanQuery
	{
		public static XJN Create(Connection connection, string path, ScanOptions options)
		{
			throw new NotSupportedException("No file holds the helper app's file scan query (FileScanTask).");
		}
	}
}
