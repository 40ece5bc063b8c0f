using System;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// The root transfer route of the transfer tasks (DeviceContext.RootTransfer), written from
	/// their calls: when it is enabled, a transfer goes through the root session's connection
	/// (Session.Connection, TransferRootTask) if the helper app has no direct access to the phone's
	/// files or, for an upload, if the path is on the external card of an Android 4.4 or later
	/// phone while the storage helper is in use. No file of the hub holds a root session or turns
	/// the route on (the hub's own file copy XO always writes through the helper app), so it is off
	/// and its session fails plainly.
	/// </summary>
	internal class RootTransferService
	{
		public bool Enabled
		{
			get { return false; }
		}

		/// <summary>The root session, read for its connection as a device context is.</summary>
		public DeviceContext Session
		{
			get { throw new NotSupportedException("No file holds the root transfer session."); }
		}
	}
}
