using A;
using System;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// What the transfer tasks (their base FileTask = A.NI) read of their device, written from
	/// their calls over the hub's own services: the helper app's connection (the hub's Client),
	/// the storage (the hub's file manager as 019's MTP, whose SD card QA is the external card),
	/// the device information (the hub's OX, whose VH is the Android version the helper app
	/// reports), whether the storage helper is in use and the root transfer route.
	/// </summary>
	internal class DeviceContext
	{
		private readonly Connection connection;
		private readonly MTP storage;
		private readonly OX info;
		private readonly RootTransferService rootTransfer = new RootTransferService();

		public DeviceContext(Connection connection, MTP storage, OX info)
		{
			this.connection = connection;
			this.storage = storage;
			this.info = info;
		}

		public Connection Connection
		{
			get { return connection; }
		}

		public MTP Storage
		{
			get { return storage; }
		}

		public OX Info
		{
			get { return info; }
		}

		/// <summary>
		/// Whether uploads to the external card go through the storage helper (on Android 4.4 and
		/// later). No file says when the hub uses one; it only counts for the root route, which
		/// nothing turns on (RootTransferService), so it is off.
		/// </summary>
		public bool UsesStorageHelper
		{
			get { return false; }
		}

		public RootTransferService RootTransfer
		{
			get { return rootTransfer; }
		}
	}
}
