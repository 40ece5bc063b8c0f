using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using A;
using Xunit;

namespace Tests
{
	// The helper app's update check (ApkUpdateTask): the server's version, read from a web address
	// as ApkVersion.FromUrl does (027's UYN), compared with the bundled one.
	public class ApkVersionTests
	{
		[Fact]
		public void A_server_version_read_from_its_address_compares_above_an_older_bundled_one()
		{
			ApkVersion bundled = ApkVersion.FromUrl(null);
			bundled.SetVersion("2.0.5", 0);
			ServeOnce("2.1.0", serverApk =>
			{
				Assert.True(serverApk.Load());
				Assert.Equal("2.1.0", serverApk.VersionName);
				Assert.True(serverApk.CompareTo(bundled) > 0);
			});
		}

		[Fact]
		public void A_server_version_given_in_a_json_reply_is_read_from_its_version_field()
		{
			ServeOnce("{\"version\": \"2.1.0\"}", serverApk =>
			{
				Assert.True(serverApk.Load());
				Assert.Equal("2.1.0", serverApk.VersionName);
			});
		}

		// Answers one request on a free loopback port with the reply, while the check runs on the
		// ApkVersion made from that address.
		private static void ServeOnce(string reply, System.Action<ApkVersion> check)
		{
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			string url = "http://127.0.0.1:" + port + "/version/";
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				var server = new Thread(() =>
				{
					var context = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes(reply);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				});
				server.Start();

				check(ApkVersion.FromUrl(url));
				server.Join();
			}
		}
	}
}
