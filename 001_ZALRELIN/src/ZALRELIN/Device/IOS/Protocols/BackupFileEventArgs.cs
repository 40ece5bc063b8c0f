using System;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// One file of a backup or restore, handed to the tasks' before/after file events: its
	/// domain (or name), file name and the local file name, which a handler may change, with the
	/// handler's Skip (leave this file) and Cancel (stop the task). Written from its callers
	/// (BackupTask, RestoreTask).
	/// </summary>
	public class BackupFileEventArgs : EventArgs
	{
		public BackupFileEventArgs(string domain, string fileName, string outFileName)
		{
			Domain = domain;
			FileName = fileName;
			OutFileName = outFileName;
		}

		public string Domain { get; private set; }

		public string FileName { get; private set; }

		public string OutFileName { get; set; }

		public bool Skip { get; set; }

		public bool Cancel { get; set; }
	}
}
