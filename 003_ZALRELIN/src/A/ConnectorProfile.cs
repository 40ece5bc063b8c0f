/*
 * Describes how to reach the helper app for a given package. Build picks default port, address,
 * service name, action strings and APK file name for one of two profiles, lets the package's
 * configuration section override most of them, and derives the bundled and downloaded APK paths.
 * The static constructor prebuilds Connector and Main, then resolves Current from the configured
 * helper package, reusing those two or one cached Custom profile. The APK version properties read
 * their sources lazily and keep the first result.
 */
namespace A
{
	class ConnectorProfile
	{
		private const string ClientAppKey = "MGC";
		private const string ConnectorAppKey = "MGA";
		private const string DefaultAppKey = "MGC";
		public const string ConnectorPackage = "com.syromex.mobilego.connector";
		public const string MainPackage = "com.syromex.mobilego";
		public static readonly ConnectorProfile Connector;
		public static readonly ConnectorProfile Main;
		public static readonly ConnectorProfile Current;
		/// <summary>
		/// Set by FromPackage for the first non-empty package matching neither known package; later
		/// calls return it unchanged, even for another package name.
		/// </summary>
		public static ConnectorProfile Custom;
		/// <summary>
		/// Read by FromKind for LJ.LL; stays null until FromPackage builds Custom.
		/// </summary>
		private static string customPackage;
		private string packageName;
		private string appKey;
		private string serviceName;
		private int port;
		private string address;
		private string daemonAction;
		private string initConnectAction;
		private string usbConnectResultAction;
		private string apkFileName;
		private LJ kind;
		private bool allowResumeService;
		private string localApkPath;
		private string bundledApkPath;
		private ApkVersion bundledApk;
		private ApkVersion localApk;
		private ApkVersion serverApk;

		static ConnectorProfile()
		{
			Connector = FromKind(LJ.DL);
			Main = FromKind(LJ.Z);
			// Must run after Connector and Main are assigned, because FromPackage returns those
			// fields and would otherwise yield null.
			Current = FromPackage(ConfigurationFile.Default.Device.HelperAppPackage);
		}

		#region 构造函数

		protected ConnectorProfile()
		{
		}
		#endregion
		#region 公共静态方法
		/// <summary>
		/// Builds a fresh profile on every call, so unlike Current it never returns the shared Main
		/// or Connector instances and reflects the configuration as it is now.
		/// </summary>
		public static ConnectorProfile Create()
		{
			return Build(ConfigurationFile.Default.Device.HelperAppPackage);
		}

		private static ConnectorProfile FromPackage(string packageName)
		{
			string v = EKN.Z(packageName);
			if (v == null || GJ.I(v, string.Empty) || GJ.I(v, "com.syromex.mobilego"))
			{
				return Main;
			}
			if (GJ.I(v, "com.syromex.mobilego.connector"))
			{
				return Connector;
			}
			// Only the first unknown package is built. An empty name leaves Custom null, so null
			// is returned.
			if (Custom == null)
			{
				if (!string.IsNullOrEmpty(packageName))
				{
					customPackage = packageName;
					Custom = Build(packageName);
				}
			}
			return Custom;
		}

		public static ConnectorProfile FromKind(LJ profileKind)
		{
			string v;
			switch (profileKind)
			{
			case LJ.Z:
				v = "com.syromex.mobilego";
				break;
			case LJ.DL:
				v = "com.syromex.mobilego.connector";
				break;
			case LJ.LL:
				// Before FromPackage has met an unknown package, this passes null to Build.
				v = customPackage;
				break;
			default:
				v = "com.syromex.mobilego";
				break;
			}
			return Build(v);
		}

		private static ConnectorProfile Build(string packageName)
		{
			ConnectorProfile v = new ConnectorProfile();
			v.allowResumeService = true;
			string x = EKN.Z(packageName);
			// Only a name matching the connector package gets the connector defaults. Any other
			// name, including a custom one, gets the main defaults with kind LJ.Z.
			if (x == null || (GJ.I(x, "com.syromex.mobilego") || !GJ.I(x, "com.syromex.mobilego.connector")))
			{
				if (string.IsNullOrEmpty(packageName))
				{
					packageName = "com.syromex.mobilego";
				}
				v.kind = LJ.Z;
				v.port = 7867;
				v.appKey = "MGC";
				v.serviceName = "com.syromex.mobilego.MobileGoService";
				v.address = "127.0.0.1:7867";
				v.daemonAction = string.Empty;
				v.initConnectAction = "com.syromex.mobilego://action_init_connect";
				v.usbConnectResultAction = "action_usb_conn_result_success";
				v.apkFileName = "MainUpdateComponent.apk";
			}
			else
			{
				v.kind = LJ.DL;
				v.port = 7767;
				v.appKey = "MGA";
				v.serviceName = "com.syromex.mobilego.connector.ProxyService";
				v.address = "adb:7767";
				v.daemonAction = "com.syromex.mobilego.connector://init_daemon";
				v.initConnectAction = "MobileGoConnector://action_init_connect";
				v.usbConnectResultAction = "MobileGoConnector://action_usb_connect_state";
				v.apkFileName = "MobileGoConnectorProd.apk";
			}
			v.packageName = packageName;
			// Each key falls back to the default just set, so an absent key leaves that value
			// unchanged. Kind and daemonAction have no override.
			ConfigurationFile.Section y = ConfigurationFile.Default.GetSection(packageName);
			v.appKey = y.GetString("app_key", v.appKey);
			v.port = y.GetInt("port", v.port);
			v.address = y.GetString("moloc", v.address);
			v.initConnectAction = y.GetString("init_connect_action", v.initConnectAction);
			v.serviceName = y.GetString("service_name", v.serviceName);
			v.usbConnectResultAction = y.GetString("conn_result_usb_action", v.usbConnectResultAction);
			v.apkFileName = y.GetString("apk_file_name", v.apkFileName);
			v.allowResumeService = y.GetBool("allow_resume_service", v.allowResumeService);
			// Both paths use apkFileName after the override. For example, with no apk_file_name
			// the main profile gets MainUpdateComponent.apk inside RedistDirectory and inside
			// DownloadDirectory.
			v.bundledApkPath = System.IO.Path.Combine(ConfigurationFile.Default.Paths.RedistDirectory, v.apkFileName);
			v.localApkPath = System.IO.Path.Combine(ConfigurationFile.Default.Paths.DownloadDirectory, v.apkFileName);
			return v;
		}
		#endregion
		#region 公共实例属性
		/// <summary>The helper app's package (BX uninstalls and checks it under this name).</summary>
		public string PackageName
		{
			get
			{
				return packageName;
			}
		}

		public string AppKey
		{
			get
			{
				return appKey;
			}
		}

		public int Port
		{
			get
			{
				return port;
			}
		}

		public string Address
		{
			get
			{
				return address;
			}
		}

		public string DaemonAction
		{
			get
			{
				return daemonAction;
			}
		}

		public string InitConnectAction
		{
			get
			{
				return initConnectAction;
			}
		}

		public string ServiceName
		{
			get
			{
				return serviceName;
			}
		}

		public string UsbConnectResultAction
		{
			get
			{
				return usbConnectResultAction;
			}
		}

		public string ApkFileName
		{
			get
			{
				return apkFileName;
			}
		}

		public LJ Kind
		{
			get
			{
				return kind;
			}
		}


		public bool AllowResumeService
		{
			get
			{
				return allowResumeService;
			}
		}

		public string LocalApkPath
		{
			get
			{
				return localApkPath;
			}
		}

		public string BundledApkPath
		{
			get
			{
				return bundledApkPath;
			}
		}

		/// <summary>
		/// The helper app's APK that an install takes: the downloaded one when it is on disk, else
		/// the bundled one (the order BX.uk tries them in).
		/// </summary>
		public string ApkPath
		{
			get
			{
				// Checked on every read rather than cached, so a download that lands later
				// switches the result from bundled to local.
				if (!string.IsNullOrEmpty(localApkPath) && System.IO.File.Exists(localApkPath))
				{
					return localApkPath;
				}
				return bundledApkPath;
			}
		}

		public ApkVersion BundledApk
		{
			get
			{
				// Read once and kept, so a later change to the file on disk is not seen by this
				// instance.
				if (bundledApk == null)
				{
					bundledApk = ApkVersion.FromFile(bundledApkPath);
				}
				return bundledApk;
			}
		}

		public ApkVersion LocalApk
		{
			get
			{
				if (localApk == null)
				{
					localApk = ApkVersion.FromFile(localApkPath);
				}
				return localApk;
			}
		}

		public ApkVersion ServerApk
		{
			get
			{
				if (serverApk == null)
				{
					// Passes apkFileName rather than either local path. The result is kept the
					// same way as the other two.
					serverApk = ApkVersion.FromUrl(apkFileName);
				}
				return serverApk;
			}
		}
		#endregion
	}
}
