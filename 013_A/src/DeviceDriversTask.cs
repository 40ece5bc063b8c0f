using global::System;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Threading;
using FRX = ZALRELIN.Serialization.NSDictionary;

namespace A
{
	internal class DeviceDriversTask : YMN
	{
		/// <summary>
		/// Shared by all instances and by History, so loading, checking and saving the history
		/// never overlap.
		/// </summary>
		private static object syncRoot = new object();

		private string deviceId;

		/// <summary>
		/// Keys are device ids already processed; the stored value is always an empty string, so
		/// only key presence matters.
		/// </summary>
		private static FRX history;

		private string clientName;

		private string clientVersion;

		public DeviceDriversTask(string deviceId, string clientName, string clientVersion)
		{
			this.deviceId = deviceId;
			this.clientName = clientName;
			this.clientVersion = clientVersion;
		}

		protected override bool I(object state)
		{
			if (history == null)
			{
				history = History;
			}
			object obj;
			Monitor.Enter(obj = syncRoot);
			try
			{
				// A device already recorded yields false and creates no upload tasks.
				if (history.ContainsKey(deviceId))
				{
					return false;
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
			// Each key becomes the upload task's device id and each value its driver key; keys
			// equal to either excluded string, compared case-insensitively, are skipped.
			Dictionary<string, string> dictionary = NQB.cr(deviceId);
			using (Dictionary<string, string>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, string> current = enumerator.Current;
					if (string.Compare(current.Key, StringTable.Get(1), true) != 0 && string.Compare(current.Key, StringTable.Get(28), true) != 0)
					{
						DriverUploadTask uploadTask = new DriverUploadTask(current.Key, JEN.I(), current.Value, clientName, clientVersion);
						base.NB(uploadTask);
					}
				}
			}
			object obj2;
			Monitor.Enter(obj2 = syncRoot);
			try
			{
				// Checked again because the lock was released during enumeration and another
				// instance may have recorded the same id meanwhile.
				if (!history.ContainsKey(deviceId))
				{
					history[deviceId] = string.Empty;
					// Saves after every new device, so progress survives an interrupted run; in the
					// XML plist form that FRX.FromFile reads back (023 writes no JSON form).
					using (Stream file = File.Create(HistoryPath))
						new ZALRELIN.Serialization.NSPropertyList(history).Save(file, ZALRELIN.Serialization.NSPropertyListFormat.Xml);
				}
			}
			finally
			{
				Monitor.Exit(obj2);
			}
			// True even when every entry was skipped and no task was created.
			return true;
		}

		/// <summary>
		/// Without a file this returns an empty dictionary. A file that fails to parse is deleted
		/// and also yields an empty dictionary, so the next save replaces it.
		/// </summary>
		private static FRX History
		{
			get
			{
				object obj;
				Monitor.Enter(obj = syncRoot);
				try
				{
					string path = HistoryPath;
					if (!File.Exists(path))
					{
						return new FRX();
					}
					try
					{
						return FRX.FromFile(path);
					}
					catch
					{
						File.Delete(path);
					}
					return new FRX();
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
		}

		private static string HistoryPath
		{
			get
			{
				string z = ConfigurationFile.DataDirectory;
				return Path.Combine(z, StringTable.Get(93));
			}
		}
	}
}
