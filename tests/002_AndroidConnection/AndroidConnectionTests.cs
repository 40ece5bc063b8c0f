using AndroidConnection;
using System;
using A;
using ZALRELIN.Device.Connection;
using Xunit;

namespace Tests
{
	public class AndroidConnectionTests
	{
		[Fact]
		public void Adb_state_names_are_read_as_adb_prints_them()
		{
			Assert.Equal(AdbState.Device, AdbCommands.GetState("device\n"));
			Assert.Equal(AdbState.Unauthorized, AdbCommands.GetState(" unauthorized"));
			Assert.Equal(AdbState.NoPermissions, AdbCommands.GetState("no permissions (user in plugdev group; are your udev rules wrong?)"));
			Assert.Equal(AdbState.Sideload, AdbCommands.GetState("SIDELOAD"));
			Assert.Equal(AdbState.Unknown, AdbCommands.GetState("host"));
			Assert.Equal(AdbState.Unknown, AdbCommands.GetState(null));
		}

		[Fact]
		public void Wireless_adb_device_matches_only_its_own_wireless_connection()
		{
			var device = new AdbWirelessDevice("192.168.5.7:5555");
			var own = new WirelessAdbConnection(new AndroidDeviceInfo("192.168.5.7:5555", "192.168.5.7:5555", "", "", "", "phone", ConnectionType.Adb, "", "", false));
			var other = new WirelessAdbConnection(new AndroidDeviceInfo("192.168.5.8:5555", "192.168.5.8:5555", "", "", "", "phone", ConnectionType.Adb, "", "", false));
			var manual = new ManualConnection("192.168.5.7", "key", "phone", "192.168.5.7:5555");
			Assert.True(device.Matches(own));
			Assert.False(device.Matches(other));
			Assert.False(device.Matches(manual));   // same id, but a network connection
			Assert.Equal(CUQ.RingUnity, own.LL());
		}

		[Fact]
		public void Wireless_adb_connection_answers_its_adb_serial_through_the_connection_contract()
		{
			// made as AdbWirelessDevice.CreateConnection makes it; 003 reads ((RUQ)connection).DB.PY
			var connection = new WirelessAdbConnection(new AndroidDeviceInfo("192.168.5.9:5555", "192.168.5.9:5555", "", "", "", "phone", ConnectionType.Adb, "", "", false));
			Assert.Equal("192.168.5.9:5555", ((RUQ)connection).DB.PY);
		}

		[Fact]
		public void Manual_connection_to_a_known_device_keeps_its_maker_and_takes_the_new_address()
		{
			var known = new AndroidDeviceInfo("usb-id", "SER123", "Maker", "key-7", "Model X", "my phone", ConnectionType.Adb, "4EE2", "18D1", false);
			var connection = new ManualConnection("10.1.2.3", "key-7", "my phone", "10.1.2.3:5555");
			var device = (AndroidDeviceInfo)connection.DB;
			Assert.Equal("Maker", device.Manufacturer);
			Assert.Equal("Model X", device.Model);
			Assert.Equal("18D1", device.VendorId);
			Assert.Equal("10.1.2.3:5555", device.Id);
			Assert.Equal("10.1.2.3", device.IPAddress);
			Assert.False(connection.UsesAdb);
			int port = 0;
			Assert.True(connection.CreateForward(null, ref port, 9000));   // no adb: forwarding is a no-op
			GC.KeepAlive(known);

			var unknown = (AndroidDeviceInfo)new ManualConnection("10.1.2.4", "other", "tablet", "10.1.2.4:5555").DB;
			Assert.Equal(string.Empty, unknown.Manufacturer);
			Assert.Equal("tablet", unknown.Name);
		}
	}
}
