namespace AndroidDevice
{
	/// <summary>
	/// The kind of a file that SaveFileOperator saves, written from its one caller
	/// (ApkDataLoadConfigFile saves the APK data config as RecoveryConfigFile).
	/// </summary>
	public enum FileType
	{
		RecoveryConfigFile
	}
}
