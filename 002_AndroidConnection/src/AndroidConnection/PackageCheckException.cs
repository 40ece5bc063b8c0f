using System;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// A package check of AdbCommands (CheckPackage, CheckApk) that could not be made: the APK
	/// cannot be read, or adb cannot ask the device. Written from 003's helper-app check (BX, which
	/// names it HL and takes it as "not the same").
	/// </summary>
	public class PackageCheckException : Exception
	{
		public PackageCheckException(string message)
			: base(message)
		{
		}

		public PackageCheckException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
