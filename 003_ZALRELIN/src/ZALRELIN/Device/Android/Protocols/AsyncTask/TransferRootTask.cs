using A;
using System;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// A transfer through the root session (RootTransferService), written from the transfer tasks'
	/// calls: an upload of a local file to a path (FileRetrieveTask) and a download of a path into
	/// a local file (DataTask), each with a flag the callers set to true. No file holds the root
	/// session's transfer, and nothing enables the route (RootTransferService.Enabled), so it fails
	/// plainly.
	/// </summary>
	internal static class TransferRootTask
	{
		public static XJN Create(Connection connection, KDN source, string remotePath, bool flag, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("No file holds the root session's file transfer.");
		}

		public static XJN Create(Connection connection, string remotePath, GDN target, bool flag, SyncCompletedHandler completed, object state)
		{
			throw new NotSupportedException("No file holds the root session's file transfer.");
		}
	}
}
