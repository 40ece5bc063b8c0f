using System.Collections.Generic;
using System.Drawing;
using A;
using AdbStandIn;
using Xunit;

namespace Tests
{
	// The device screenshot (job 4) over the adb server's framebuffer service, against the adb
	// server stand-in (stubs/Adb) on the loopback port the code names.
	public class ScreenCaptureTests
	{
		[Fact]
		public void Screenshot_of_a_device_comes_back_with_its_pixels_and_an_unknown_device_gives_none()
		{
			byte[] rgba =
			{
				255, 0, 0, 255,   0, 255, 0, 255,   0, 0, 255, 255,
				10, 20, 30, 0,    200, 100, 50, 255, 1, 2, 3, 255,
			};
			var devices = new Dictionary<string, Framebuffer> { { "EMU5554", new Framebuffer(3, 2, rgba) } };
			using (new AdbServer(5037, devices))
			{
				Bitmap screen = new ScreenCaptureHelper("EMU5554").Capture();
				Assert.NotNull(screen);
				Assert.Equal(3, screen.Width);
				Assert.Equal(2, screen.Height);
				Assert.Equal(Color.FromArgb(255, 255, 0, 0), screen.GetPixel(0, 0));
				Assert.Equal(Color.FromArgb(255, 0, 0, 255), screen.GetPixel(2, 0));
				Assert.Equal(Color.FromArgb(255, 10, 20, 30), screen.GetPixel(0, 1));   // a zero alpha is taken as opaque
				Assert.Equal(Color.FromArgb(255, 200, 100, 50), screen.GetPixel(1, 1));

				Assert.Null(new ScreenCaptureHelper("OTHER").Capture());
			}
		}
	}
}
