/*
 * Fixed names for the phone connector. Port, AppKey and ServiceName are read from
 * ConnectorProfile.Current when the class is first used and stay fixed after that.
 */
namespace A
{
	static class ConnectorConstants
	{
		//0x7f000001
		public const string LocalHost = "127.0.0.1";
		public static readonly int Port;
		public const int RetryCount = 3;
		public static readonly string AppKey;
		public static readonly string ServiceName;
		public const string ConnectorPackage = "com.syromex.mobilego.connector";
		public const string MainPackage = "com.syromex.mobilego";

		static ConnectorConstants()
		{
			Port = ConnectorProfile.Current.Port;
			AppKey = ConnectorProfile.Current.AppKey;
			ServiceName = ConnectorProfile.Current.ServiceName;
		}
	}
}
