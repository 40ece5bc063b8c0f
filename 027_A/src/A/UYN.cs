using System.IO;
using System.Net;
using System.Text;

namespace A
{
	/// <summary>
	/// Reads what a web address serves as text (003's ApkVersion reads the newest helper app
	/// version so). The callers wrote UYN.I.I(url, timeout): a member and its type's instance
	/// under one name, which C# does not take; the read is DownloadString.
	/// </summary>
	internal static class UYN
	{
		/// <summary>The text at the address; a time limit in milliseconds for the whole answer.</summary>
		internal static string DownloadString(string url, int timeout)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Timeout = timeout;
			request.ReadWriteTimeout = timeout;
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
