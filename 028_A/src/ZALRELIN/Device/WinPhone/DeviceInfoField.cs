/*
 * Plain set of settable device properties with no logic. CLI derives from it and assigns
 * DisplayName, IMEI, Manufacturer, Model, Alias and OSVersionCode; every other property keeps its
 * default unless set elsewhere.
 */
using System;
using System.Drawing;

using A;

namespace ZALRELIN.Device.WinPhone
{
    public class DeviceInfoField
    {
        public DeviceInfoField() 
        {
        }

        public string DisplayName { get; set; }

        public string CustomName { get; set; }

        public string Alias { get; set; }

        public string Manufacturer { get; set; }

        public string Brand { get; set; }

        public string Model { get; set; }

        public string Carrier { get; set; }

        public string PhoneNumber { get; set; }

        public string SerialNumber { get; set; }

        public string WiFiAddress { get; set; }

        public string IMEI { get; set; }

        public string IMSI { get; set; }

        /// <summary>
        /// Holds a HOB value; CLI reports its platform through PH, not through this property.
        /// </summary>
        public HOB OSPlatform { get; set; }

        public string OSVersion { get; set; }

        public string OSVersionCode { get; set; }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// A System.Drawing value type, so an unset size is 0 by 0.
        /// </summary>
        public Size ScreenSize { get; set; }

        public string Language { get; set; }

        public string Country { get; set; }

        public string Baseband { get; set; }

        public string Bootloader { get; set; }

        public string BatteryLevel { get; set; }

        public bool HasRoot { get; set; }

        public string TimeZone { get; set; }
    }
}
