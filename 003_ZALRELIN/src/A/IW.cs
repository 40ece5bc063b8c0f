namespace A
{
	/// <summary>How KW uninstalls an app through adb (AppInfo passes none).</summary>
	internal enum IW
	{
		None = 0
	}
}
