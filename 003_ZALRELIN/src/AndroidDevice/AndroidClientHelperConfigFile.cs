using A;
using System;
using System.IO;

namespace AndroidDevice
{
	/// <summary>
	/// Where the APK data config lives, written from its one caller (ApkDataLoadConfigFile): the
	/// local file (ApkConfigFile) and, on the web, the file (ApkOnlineConfigFile) and its version
	/// (ApkOnlineVersionUrl). No file names the addresses: they are the settings' keys of those
	/// names in the section AndroidClientHelper, and without them the address fails plainly. The
	/// local file is the settings' ApkConfigFile, else the online file's name in the settings'
	/// download folder (as ConnectorProfile keeps the downloaded helper app).
	/// </summary>
	public class AndroidClientHelperConfigFile
	{
		private const string SectionName = "AndroidClientHelper";
		private static AndroidClientHelperConfigFile instance;

		private AndroidClientHelperConfigFile() { }

		public static AndroidClientHelperConfigFile Instance()
		{
			if (instance == null)
			{
				instance = new AndroidClientHelperConfigFile();
			}
			return instance;
		}

		private static ConfigurationFile.Section Section
		{
			get
			{
				ConfigurationFile settings = ConfigurationFile.Default;
				if (settings == null)
					throw new InvalidOperationException("the settings (ConfigurationFile) are not loaded");
				return settings.GetSection(SectionName);
			}
		}

		private static string GetAddress(string key)
		{
			string address = Section.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(address))
				throw new NotSupportedException(string.Format("no file names the address of the online APK data config: the setting {0} of the section {1} gives it", key, SectionName));
			return address;
		}

		public string ApkConfigFile
		{
			get
			{
				string file = Section.GetString("ApkConfigFile", string.Empty);
				if (string.IsNullOrEmpty(file))
					file = Path.Combine(ConfigurationFile.Default.Paths.DownloadDirectory, Path.GetFileName(new Uri(ApkOnlineConfigFile).AbsolutePath));
				return file;
			}
		}

		public string ApkOnlineConfigFile
		{
			get { return GetAddress("ApkOnlineConfigFile"); }
		}

		public string ApkOnlineVersionUrl
		{
			get { return GetAddress("ApkOnlineVersionUrl"); }
		}
	}
}
