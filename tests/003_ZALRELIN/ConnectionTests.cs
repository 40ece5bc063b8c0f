using A;
using HelperAppStandIn;
using Xunit;
using ZALRELIN.Device.Android;

namespace Tests
{
	// Connecting to the phone's helper app (job 2): the connection's synchronous mode over TCP,
	// against the helper-app stand-in (stubs/HelperApp) on a loopback port, as behind adb forward.
	public class HelperAppConnectionTests
	{
		[Fact]
		public void Connection_opens_the_synchronous_mode_with_the_helper_app_and_ends_it()
		{
			using (var app = new HelperAppServer(0))
			using (var connection = new Connection())
			{
				connection.Hostname = "127.0.0.1";
				connection.PortNumber = app.Port;
				connection.BeginSynchronous(GUQ.USB2, 0);
				Assert.True(connection.WaitResponse(10000));
				Assert.True(connection.Active);
				Assert.StartsWith("iq " + GUQ.USB2 + " 0 ", app.Openings[0]);

				connection.EndSynchronous();
				Assert.True(app.WaitClosed(10000));
				Assert.False(connection.DrainAndClose);
			}
		}

		[Fact]
		public void Connection_to_a_port_nobody_listens_on_opens_nothing()
		{
			int port;
			using (var app = new HelperAppServer(0))
				port = app.Port;
			using (var connection = new Connection())
			{
				connection.Hostname = "127.0.0.1";
				connection.PortNumber = port;
				Assert.False(connection.BeginSynchronous(GUQ.USB2, 0));
				Assert.False(connection.WaitResponse(500));
				Assert.False(connection.Active);
			}
		}
	}
}
