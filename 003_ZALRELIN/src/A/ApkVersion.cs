/*
 * Holds the version of one APK, read either from a file on disk or from a version URL. The version
 * is loaded lazily the first time Exists, CompareTo or a version property is used. Load tries the
 * file path first, then the URL, and caches only a successful result, so a failed load is tried
 * again on the next call. CompareTo prefers the integer version codes and falls back to the dotted
 * Version when either code is not positive. URL-loaded versions always have code 0.
 */
using System;
using System.IO;

namespace A
{
	class ApkVersion
	{
		#region 成员变量
		private string versionUrl;
		private string filePath;
		private bool fileExists;
		private bool loaded;
		private Version version;
		private int versionCode;
		#endregion
		#region 构造函数
		private ApkVersion()
		{
			versionUrl = string.Empty;
			filePath = string.Empty;
			version = new Version();
		}
		#endregion
		#region 公共静态方法
		public static ApkVersion FromFile(string path)
		{
			ApkVersion v = new ApkVersion();
			v.filePath = path;
			return v;
		}

		public static ApkVersion FromUrl(string url)
		{
			ApkVersion v = new ApkVersion();
			v.versionUrl = url;
			return v;
		}
		#endregion
		#region 私有方法
		private bool LoadFromApk(string path)
		{
			bool v = false;
			try
			{
				if (!string.IsNullOrEmpty(path))
				{
					// fileExists is recorded before parsing, so Exists can be true for a file
					// whose manifest fails to load.
					if (fileExists = System.IO.File.Exists(path))
					{
						using (ApkInfo y = new ApkInfo(path))
						{
							if (y.GetManifestInfo())
							{
								// new Version throws on a name it cannot parse, e.g. "1.0-beta";
								// the catch logs it and the result stays false.
								version = new Version(y.VersionName);
								versionCode = y.VersionCode;
								v = true;
							}
						}
					}
				}
			}
			catch (Exception @as)
			{
				JKN.Z(string.Format("ApkVersion.IsApkFile(file:{0})", path), @as);
			}
			return v;
		}

		private string GetJsonValue(string json, string key)
		{
			// A flat parser: braces, quotes and spaces are stripped and everything is lowercased,
			// so a pair whose value holds ':' fails the two-part check and is skipped. e.g.
			// {"Version": "2.1.0"} becomes version:2.1.0 and gives "2.1.0"; a missing key gives an
			// empty string.
			json = json.Replace("{", string.Empty).Replace("}", string.Empty).Replace("\"", string.Empty).Replace(" ", string.Empty);
			json = json.ToLower();
			string[] pairs = json.Split(new char[]
		{
			','
		});
			string x = string.Empty;
			for (int index = 0; index < pairs.Length; index++)
			{
				string[] cd = pairs[index].Split(new char[]
			{
				':'
			});
				if (cd.Length == 2)
				{
					if (cd[0].Equals(key.ToLower()))
					{
						x = cd[1];
						break;
					}
				}
			}
			return x;
		}

		private bool LoadFromUrl(string url)
		{
			bool v = false;
			string x = string.Empty;
			try
			{
				x = UYN.DownloadString(url, 10000);
				string y;
				// A reply with none of '{', ':' or ',' is taken as the bare version text, e.g.
				// "1.4.2".
				if (x.IndexOfAny(new char[] { '{', ':', ',' }) < 0)
				{
					y = x;
				}
				else
				{
					y = GetJsonValue(x, "version");
				}
				if (!string.IsNullOrEmpty(y))
				{
					version = new Version(y);
					// URL replies carry no version code, so CompareTo falls back to the Version
					// for them.
					versionCode = 0;
					v = true;
				}
			}
			catch (Exception @as)
			{
				JKN.Z(string.Format("ApkVersion.CheckVersion({0})", x), @as);
			}
			return v;
		}
		#endregion
		#region 公共方法
		public bool Load()
		{
			// loaded only ever changes to true; a failed load leaves it false and the next call
			// tries again.
			if (!loaded)
			{
				if (!string.IsNullOrEmpty(filePath))
				{
					loaded = LoadFromApk(filePath);
				}
				else if (!string.IsNullOrEmpty(versionUrl))
				{
					loaded = LoadFromUrl(versionUrl);
				}
			}
			return loaded;
		}

		public void SetVersion(string versionName, int code)
		{
			try
			{
				version = new Version(versionName);
				versionCode = code;
			}
			catch (Exception v)
			{
				JKN.Z(string.Format("ApkVersion.CheckVersion({0})", versionName), v);
			}
		}

		public void CopyFrom(ApkVersion other)
		{
			fileExists = other.fileExists;
			loaded = other.loaded;
			// filePath and versionUrl are kept; only the loaded state and version numbers are
			// taken from other.
			version = other.version;
			versionCode = other.versionCode;
		}
		#endregion
		#region 公共属性
		public bool Exists
		{
			get
			{
				bool v = Load();
				return fileExists;
			}
		}

		public string FilePath
		{
			get
			{
				return filePath;
			}
		}

		public Version Version
		{
			get
			{
				Load();
				return version;
			}
		}

		public int CompareTo(ApkVersion other)
		{
			bool v = Load();
			bool x = other.Load();
			// Codes decide only when both are positive, e.g. 12 against 10 gives 1 whatever the
			// names say. Otherwise the Version decides, and 1.10 beats 1.9 because the parts
			// compare as numbers.
			if (versionCode > 0)
			{
				if (other.versionCode > 0)
				{
					return versionCode.CompareTo(other.versionCode);
				}
			}
			return version.CompareTo(other.version);
		}

		public string VersionName
		{
			get
			{
				bool v = Load();
				return version.ToString();
			}
		}


		public int VersionCode
		{
			get
			{
				bool v = Load();
				return versionCode;
			}
		}


		#endregion
	}
}
