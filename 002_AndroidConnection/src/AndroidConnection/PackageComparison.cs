namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// The answer of AdbCommands' package checks (CheckPackage, CheckApk), written from 003's
	/// helper-app checks (BX, which names it VW): Same and NotInstalled are the values BX reads;
	/// Different (an APK whose version is not the installed one) is the third, which no file names.
	/// </summary>
	public enum PackageComparison
	{
		Same,
		NotInstalled,
		Different
	}
}
