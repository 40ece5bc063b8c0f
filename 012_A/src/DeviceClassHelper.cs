namespace A
{
	using System;

	/// <summary>Relates USB interface class codes to Windows setup classes.</summary>
	internal static class DeviceClassHelper
	{
		/// <summary>
		/// True when a device with the USB interface class can be of the setup class: mass storage
		/// (8) is a disk drive, still image (6) an imaging device, audio (1) a media device, HID (3)
		/// a HID device, printer (7) a printer.
		/// </summary>
		public static bool IsClassMatch(int interfaceClass, string classGuid)
		{
			string expected;
			switch (interfaceClass)
			{
			case 1:
				expected = "4d36e96c-e325-11ce-bfc1-08002be10318";
				break;
			case 3:
				expected = "745a17a0-74d3-11d0-b6fe-00a0c90f57da";
				break;
			case 6:
				expected = "6bdd1fc6-810f-11d0-bec7-08002be2092f";
				break;
			case 7:
				expected = "4d36e979-e325-11ce-bfc1-08002be10318";
				break;
			case 8:
				expected = "4d36e967-e325-11ce-bfc1-08002be10318";
				break;
			default:
				return false;
			}
			return !string.IsNullOrEmpty(classGuid) && string.Equals(classGuid.Trim('{', '}'), expected, StringComparison.OrdinalIgnoreCase);
		}
	}
}
