using System.Resources;

namespace PhoneMultimediaManager.Properties
{
	/// <summary>
	/// The strings of the APK data config (AndroidDevice.ApkDataLoadConfigFile: the config file's
	/// XML root element name and two trace formats), read by name from their string resource
	/// "PhoneMultimediaManager.Properties.Resources". That resource is not in the repository: a
	/// lookup fails there (MissingManifestResourceException).
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager resources =
			new ResourceManager("PhoneMultimediaManager.Properties.Resources", typeof(Resources).Assembly);

		public static string XmlApkConfigFileRootPath { get { return resources.GetString("XmlApkConfigFileRootPath"); } }

		public static string ApkVersionParseErrorFormat { get { return resources.GetString("ApkVersionParseErrorFormat"); } }

		public static string OnlineConfigFileVersionFormat { get { return resources.GetString("OnlineConfigFileVersionFormat"); } }
	}
}
