using A;

namespace AndroidDevice
{
	/// <summary>
	/// Saves a file from the web at a local path, written from its one caller
	/// (ApkDataLoadConfigFile: new SaveFileOperator(local file, address, referer, kind, state) and
	/// Save(true), whose result it returns as the config's load): 026's DownloadTask, which takes
	/// the same arguments but the kind (its mode here keeps a local file that is up to date).
	/// Save(true) downloads and waits, giving whether the file was saved; Save(false) only starts
	/// the download. No file shows what the kind changes: the download is the same for each.
	/// </summary>
	public class SaveFileOperator
	{
		private readonly string localFile;
		private readonly string url;
		private readonly string referer;
		private readonly object state;

		public SaveFileOperator(string localFile, string url, string referer, FileType type, object state)
		{
			this.localFile = localFile;
			this.url = url;
			this.referer = referer;
			this.state = state;
		}

		public bool Save(bool wait)
		{
			DownloadTask task = new DownloadTask(localFile, url, referer, BJN.Z, state);
			return task.PL(wait);
		}
	}
}
