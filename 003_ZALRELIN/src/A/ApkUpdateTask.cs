using UMN = A.DownloadTask;
using System;
using System.IO;
using ZALRELIN.Device;

namespace A
{
	class ApkUpdateTask : YMN
	{
		private ConnectorProfile profile;
		private ApkVersion bundledApk;
		private ApkVersion localApk;
		private ApkVersion serverApk;
		private string tempFile;
		private static bool downloaded;
		#region 构造函数
		public ApkUpdateTask(ConnectorProfile profile)
		{
			this.profile = profile;
			bundledApk = profile.BundledApk;
			localApk = profile.LocalApk;
			serverApk = profile.ServerApk;
		}
		#endregion
		#region 重写父类方法
		protected override bool I(object state)
		{
			if (bundledApk == null)
			{
				bundledApk = ApkVersion.FromFile(profile.BundledApkPath);
			}
			if (localApk == null)
			{
				localApk = ApkVersion.FromFile(profile.LocalApkPath);
			}
			if (serverApk == null)
			{
				serverApk = ApkVersion.FromUrl(profile.ApkFileName);
			}
			// The temp path is built from the local APK path and ".tmp"; the same path is handed
			// to the download and read back by ApplyDownloadedApk.
			tempFile = ZJ.I(localApk.FilePath, ".tmp");
			CopyBundledApk();
			// Runs before the version check so that a download left by an earlier run becomes the
			// local APK and counts in the comparison; its result is not used.
			bool @in = ApplyDownloadedApk();
			return DownloadNewVersion();
		}
		#endregion
		#region 私有方法
		private void CopyBundledApk()
		{
			bool x = bundledApk.Load();
			bool y = localApk.Load();
			if (bundledApk.Exists)
			{
				// Copy only when no local copy exists or the bundled one is newer, e.g. bundled
				// code 12 over local code 10; a failed copy is logged and the old local file
				// stays.
				if (!localApk.Exists || bundledApk.CompareTo(localApk) > 0)
				{
					try
					{
						File.Copy(bundledApk.FilePath, localApk.FilePath, true);
					}
					catch (Exception v)
					{
						JKN.I(v);
					}
				}
			}
		}

		private bool DownloadNewVersion()
		{
			bool v = false;
			if (serverApk.Load())
			{
				// The server is compared against whichever of local and bundled is newer; local
				// wins only when it exists and is strictly newer.
				ApkVersion current = (localApk.Exists && localApk.CompareTo(bundledApk) > 0) ? localApk : bundledApk;
				int x = serverApk.CompareTo(current);
				// true means the current version needs no download, e.g. server 1.2 against
				// current 1.2 gives x = 0.
				v = (x <= 0);
				if (x > 0)
				{
					UMN y = new UMN(tempFile, profile.UsbConnectResultAction, (string)null, (BJN)1, AJ.I);
					((KMN)y).DV += new SyncCompletedHandler(OnDownloadCompleted);
					// With neither APK on disk the result comes from NB on the download; otherwise
					// y.PL() is called and true is returned at once.
					if (!bundledApk.Exists && !localApk.Exists)
					{
						return NB(y);
					}
					y.PL();
					return true;
				}
			}
			return v;
		}

		private void OnDownloadCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Set on every completion, so a failed download clears the shared flag.
			downloaded = e.IsSuccessCompleted;
			if (downloaded)
			{
				JKN.I(string.Format("新版本已下载——v{0}", serverApk.VersionName), MKN.Info);
				ApplyDownloadedApk();
			}
		}

		private bool ApplyDownloadedApk()
		{
			if (!string.IsNullOrEmpty(tempFile))
			{
				try
				{
					FileInfo v = new FileInfo(tempFile);
					if (v.Exists)
					{
						// Only a non-empty temp file that loads as an APK replaces the local file;
						// any exception is swallowed and false is returned.
						if (v.Length > 0L)
						{
							ApkVersion x = ApkVersion.FromFile(tempFile);
							if (x.Load())
							{
								File.Delete(localApk.FilePath);
								v.MoveTo(localApk.FilePath);
								// localApk keeps its path but takes the loaded version of the new
								// file, so later comparisons see it without reading the file
								// again.
								localApk.CopyFrom(x);
								downloaded = false;
								return true;
							}
						}
					}
				}
				catch
				{
				}
			}
			return false;
		}

		public bool Downloaded
		{
			get
			{
				return downloaded;
			}
		}

		public ApkVersion LocalApk
		{
			get
			{
				return localApk;
			}
		}

		public ApkVersion ServerApk
		{
			get
			{
				return serverApk;
			}
		}



		#endregion
	}
}
