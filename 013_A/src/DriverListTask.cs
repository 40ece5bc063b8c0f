using global::System;
using global::System.Collections.Generic;
using global::Newtonsoft.Json.Linq;
using AIS = NetHelper.HttpParameter;
using ZIS = NetHelper.SignedJsonHttpTask;

namespace A
{
	internal class DriverListTask : YMN
	{
		private string deviceId;

		private string platform;

		private string vendorInfo;

		private string modelInfo;

		private string revisionInfo;

		/// <summary>
		/// Key is the outer value, a fixed separator and the inner value joined; the pair keeps the
		/// two parts apart. Entries are never cleared, so a second run adds to the first.
		/// </summary>
		private Dictionary<string, KeyValuePair<string, string>> drivers = new Dictionary<string, KeyValuePair<string, string>>();

		private static readonly string QueryUrl = StringTable.Get(258);

		public Dictionary<string, KeyValuePair<string, string>> Drivers
		{
			get
			{
				return drivers;
			}
		}

		public DriverListTask(string deviceId, string vendorInfo, string modelInfo, string revisionInfo, string platform)
		{
			this.deviceId = deviceId;
			this.platform = platform;
			this.vendorInfo = vendorInfo;
			this.modelInfo = modelInfo;
			this.revisionInfo = revisionInfo;
		}

		protected override bool I(object state)
		{
			List<AIS> list = new List<AIS>();
			// Same '&' to '#' rewrite as DriverUploadTask.NormalizeDeviceId, so both tasks send
			// the id in one form.
			string value = deviceId.Replace('&', '#');
			list.Add(new AIS(StringTable.Get(136), value));
			list.Add(new AIS(StringTable.Get(149), vendorInfo));
			list.Add(new AIS(StringTable.Get(156), modelInfo));
			list.Add(new AIS(StringTable.Get(163), revisionInfo));
			list.Add(new AIS(StringTable.Get(168), platform));
			
			ZIS request = new ZIS(QueryUrl, true, true, list.ToArray());
			bool isDone = base.NB(request);
			JObject response = request.ResponseData;
			// A failed request or a missing JSON body ends the run with false and leaves drivers
			// unchanged.
			if (!isDone || response == null)
			{
				return false;
			}
			// JArrayCast uses 'as', so a missing or non-array token gives null and the run returns
			// false instead of throwing.
			JArray jArray = JArrayCast.From(response.SelectToken(StringTable.Get(181)));
			if (jArray == null)
			{
				return false;
			}
			using (IEnumerator<JToken> enumerator = jArray.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					JToken current = enumerator.Current;
					// Elements without the first field, or without a nested array, are skipped
					// silently rather than failing the run.
					object obj = current.SelectToken(StringTable.Get(202));
					if (obj != null)
					{
						JArray jArray2 = JArrayCast.From(current.SelectToken(StringTable.Get(217)));
						if (jArray2 != null)
						{
							using (IEnumerator<JToken> enumerator2 = jArray2.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									JToken current2 = enumerator2.Current;
									object obj2 = current2.SelectToken(StringTable.Get(240));
									if (obj2 != null)
									{
										// For outer value "A" and inner value "B" the key is "A",
										// the separator, then "B"; a repeat of the same pair is
										// ignored.
										string key = StringTriple.Concat(obj.ToString(), StringTable.Get(255), obj2.ToString());
										if (!drivers.ContainsKey(key))
										{
											drivers.Add(key, new KeyValuePair<string, string>(obj.ToString(), obj2.ToString()));
										}
									}
								}
							}
						}
					}
				}
			}
			// True even when nothing was added, so an empty Drivers is a valid result.
			return true;
		}
	}
}
