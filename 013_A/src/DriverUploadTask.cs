using global::System;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.IO;
using global::Newtonsoft.Json.Linq;
using AIS = NetHelper.HttpParameter;
using ZIS = NetHelper.SignedJsonHttpTask;
using TIS = NetHelper.HttpPostedFile;

namespace A
{
	internal class DriverUploadTask : YMN
	{
		private string packageHash;

		private string packagePath;

		private string deviceId = string.Empty;

		/// <summary>
		/// -1 marks an unset platform; QueryServer refuses to query with it.
		/// </summary>
		private int platform = -1;

		private string driverName = string.Empty;

		private string driverVersion = string.Empty;

		private string driverKey = string.Empty;

		private string clientName = string.Empty;

		private string clientVersion = string.Empty;

		/// <summary>
		/// Used as a set of hashes the server reported; values are always null.
		/// </summary>
		private Dictionary<string, object> knownHashes = new Dictionary<string, object>();

		/// <summary>
		/// Example: normalized id "PCI\VEN_1#DEV_2" gives a folder named "PCI-VEN_1#DEV_2" under a
		/// fixed subfolder of the data directory. The folder is created on first access if it is
		/// missing.
		/// </summary>
		private string PackageDirectory
		{
			get
			{
				string z = ConfigurationFile.DataDirectory;
				string path = Path.Combine(z, StringTable.Get(416));
				path = Path.Combine(path, deviceId.Replace('\\', '-'));
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				return path;
			}
		}

		public static readonly string QueryUrl = StringTable.Get(1034);

		public static readonly string UploadUrl = StringTable.Get(1186);

		public DriverUploadTask(string deviceId, int platform, string driverKey, string clientName, string clientVersion)
		{
			// Stored already normalized, so requests and folder names all use the '#' form; a null
			// or empty id passes through and QueryServer rejects it.
			this.deviceId = NormalizeDeviceId(deviceId);
			this.platform = platform;
			this.driverKey = driverKey;
			this.clientName = clientName;
			this.clientVersion = clientVersion;
		}

		protected override bool I(object state)
		{
			// Order matters: knownHashes is filled by QueryServer and packageHash by ExportDriver.
			// PackageDirectory, which creates a folder, is only evaluated once the query succeeds.
			return QueryServer() && ExportDriver(this.driverKey, this.PackageDirectory) && !string.IsNullOrEmpty(this.packageHash) && !knownHashes.ContainsKey(this.packageHash) && Upload();
		}

		private string NormalizeDeviceId(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				return value.Replace('&', '#');
			}
			return value;
		}

		private bool Upload()
		{
			List<AIS> list = new List<AIS>();
			list.Add(new AIS(StringTable.Get(136), deviceId));
			list.Add(new AIS(StringTable.Get(443), driverName));
			list.Add(new AIS(StringTable.Get(450), driverVersion));
			// These three values are computed from the normalized device id by NQB rather than
			// stored in fields.
			list.Add(new AIS(StringTable.Get(149), NQB.Z(deviceId)));
			list.Add(new AIS(StringTable.Get(156), NQB.cq(deviceId)));
			list.Add(new AIS(StringTable.Get(163), NQB.DL(deviceId)));
			list.Add(new AIS(StringTable.Get(168), platform.ToString()));
			list.Add(new AIS(StringTable.Get(457), clientName));
			list.Add(new AIS(StringTable.Get(472), packageHash));
			list.Add(new AIS(StringTable.Get(493), clientVersion));
			string fileName = Path.GetFileName(packagePath);
			list.Add(new AIS(StringTable.Get(512), fileName));
			// The package is attached as a posted file, with its bare file name sent as a separate
			// parameter.
			list.Add(new TIS(StringTable.Get(529), packagePath));
			
			ZIS request = new ZIS(UploadUrl, true, true, list.ToArray());
			bool flag = base.NB(request);
			if (!flag && request.ResponseData != null)
			{
				WL = request.ResponseData.ToString();
			}
			return true;
		}

		private bool QueryServer()
		{
			if (string.IsNullOrEmpty(deviceId))
			{
				WL = StringTable.Get(550);
				return false;
			}
			if (platform == -1)
			{
				WL = string.Format(StringTable.Get(587), platform);
				return false;
			}
			AIS[] parameters = ParameterArrayFactory.Create(2);
			parameters[0] = new AIS(StringTable.Get(136), deviceId);
			parameters[1] = new AIS(StringTable.Get(168), platform.ToString());
			
			ZIS request = new ZIS(QueryUrl, true, true, parameters);
			bool flag = base.NB(request);
			JObject response = request.ResponseData;
			JToken jToken = response;
			if (!flag || jToken == null)
			{
				return false;
			}
			// When the status field equals a fixed string, a message is set and the query returns
			// false, which skips export and upload.
			object obj = jToken.SelectToken(StringTable.Get(620));
			if (StringEquality.AreEqual(obj.ToString(), StringTable.Get(643)))
			{
				WL = StringTable.Get(646);
				return false;
			}
			// Each item may overwrite driverName and driverVersion, so the last item holding them
			// wins: versions "1" then "2" leave "2". Non-empty hashes are added once each.
			JArray jArray = JArrayCast.From(jToken.SelectToken(StringTable.Get(689)));
			if (jArray != null)
			{
				using (IEnumerator<JToken> enumerator = jArray.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						JObject item = JObjectCast.From(enumerator.Current);
						object obj2 = item.SelectToken(StringTable.Get(443));
						if (obj2 != null)
						{
							driverName = obj2.ToString();
						}
						object obj3 = item.SelectToken(StringTable.Get(450));
						if (obj3 != null)
						{
							driverVersion = obj3.ToString();
						}
						object obj4 = item.SelectToken(StringTable.Get(698));
						if (obj4 != null)
						{
							string text = obj4.ToString();
							if (!string.IsNullOrEmpty(text))
							{
								if (!knownHashes.ContainsKey(text))
								{
									knownHashes.Add(text, null);
								}
							}
						}
					}
				}
			}
			return true;
		}

		private bool ExportDriver(string key, string directory)
		{
			string binDirectory = ConfigurationFile.AppDirectory;
			ProcessStartInfo processStartInfo = new ProcessStartInfo(Path.Combine(binDirectory, StringTable.Get(727)));
			processStartInfo.ErrorDialogParentHandle = IntPtr.Zero;
			processStartInfo.CreateNoWindow = true;
			processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			// The tool's arguments are formatted from the driverKey field and the target folder;
			// its window is hidden and its output redirected.
			processStartInfo.Arguments = string.Format(StringTable.Get(758), driverKey, directory);
			processStartInfo.UseShellExecute = false;
			processStartInfo.RedirectStandardOutput = true;
			processStartInfo.RedirectStandardError = true;
			bool result = false;
			
			OJN process = new OJN(processStartInfo, null, DefaultState.Value);
			base.NB(process);
			// Only result code 1 continues. On 1, packagePath is the folder path with a suffix
			// appended directly, UVM.Z receives both paths, and the hash is taken from a file in
			// the folder. Codes 0 and 2 set fixed messages; any other code copies Error, TW and WL
			// from the process task.
			switch (process.g_)
			{
			case 0:
				WL = StringTable.Get(783);
				result = false;
				break;
			case 1:
				packagePath = StringPair.Concat(directory, StringTable.Get(854));
				UVM.Z(directory, packagePath);
				packageHash = GetPackageHash(directory);
				if (string.IsNullOrEmpty(packageHash))
				{
					WL = StringTable.Get(863);
					result = false;
				}
				else
				{
					result = true;
				}
				break;
			case 2:
				WL = StringTable.Get(946);

				result = false;
				break;
			default:
				base.Error = ((KMN)process).Error;
				base.TW = ((KMN)process).TW;
				WL = ((KMN)process).WL;
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the hash of the first file matching the pattern, or an empty string when none
		/// match, which makes ExportDriver fail.
		/// </summary>
		private string GetPackageHash(string directory)
		{
			string[] files = Directory.GetFiles(directory, StringTable.Get(1023));
			if (files != null)
			{
				if (DriverStringArrayLength.Of(files) > 0)
				{
					return NEN.I(files[0], true);
				}
			}
			return string.Empty;
		}
	}
}
