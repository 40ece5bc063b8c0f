using TB = AndroidConnection.IAdbConnection;
using System;
using System.Drawing;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// The hub's device information service (OXP): what the device node tells (019's GSP), and what
	/// the helper app reports when it is synchronised (DeviceInfoRequests.GetDeviceInfo). Callers
	/// read the adb serial (PY), the Android SDK level (IS), the device node (DB), and set the
	/// helper app's version (HelperVersion).
	/// </summary>
	internal class OX : GSP
	{
		private readonly DeviceConnectionManager connection;
		private int sdkLevel;
		private string helperVersion;

		public OX(TB device, DeviceConnectionManager connection)
			: base(((RUQ)device).DB)
		{
			this.connection = connection;
		}

		/// <summary>The device's adb serial.</summary>
		public string PY
		{
			get { return h.PY; }
		}

		public DPB DB
		{
			get { return (DPB)h; }
		}

		/// <summary>The Android SDK level the helper app reports (0 before the first synchronisation).</summary>
		public int IS
		{
			get { return sdkLevel; }
		}

		/// <summary>The version of the helper app on the device (BX sets it once the app answers).</summary>
		public string HelperVersion
		{
			get { return helperVersion; }
			set { helperVersion = value; }
		}

		/// <summary>The hub releases its services (FV's JU() calls): the information read is stale.</summary>
		internal void JU()
		{
			SyncState = EIN.Unknown;
		}

		public override XJN I(SyncCompletedHandler handler, object state)
		{
			SyncState = EIN.Running;
			return DeviceInfoRequests.GetDeviceInfo(connection.Connection, new IQResponseEventHandler(OnDeviceInfo), handler, state);
		}

		private void OnDeviceInfo(object sender, IQResponseEventArgs e)
		{
			if (e.State != IQResponseType.response)
			{
				SyncState = EIN.Failed;
				return;
			}
			DeviceinfoResponse.DeviceInfoNode node = e.GetResponse<DeviceinfoResponse>().deviceinfo;
			if (node != null)
			{
				Manufacturer = node.manufacturer;
				Brand = node.brand;
				Model = node.model;
				PhoneNumber = node.number;
				IMEI = node.imei;
				Bootloader = node.bootloader;
				Baseband = node.baseband;
				Carrier = node.carrier;
				OSVersion = node.osversion;
				Version version;
				if (Version.TryParse(node.osversion, out version))
				{
					VH = version;
				}
				ScreenSize = new Size(node.widthpixels, node.heightpixels);
				Language = node.locale;
				BatteryLevel = node.batterylevel;
				HasRoot = node.phoneroot != 0;
				sdkLevel = node.sdk;
			}
			SyncVersion++;
			SyncState = EIN.Completed;
		}
	}
}
