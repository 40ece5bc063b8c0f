/*
 * Holds descriptive device details as plain settable properties: text fields, a root flag, the
 * platform as A.HOB, and screen dimensions as a System.Drawing.Size. Nothing here validates or
 * converts values.
 */
using System;
using System.Drawing;

namespace ZALRELIN.Device.BlackBerry
{
    class DeviceInfoField
    {
        /// <summary>
        /// Leaves every property at its default: strings null, HasRoot false, ScreenSize zero by
        /// zero.
        /// </summary>
        public DeviceInfoField() { }
        public string Alias { get; set; }
        public string BatteryLevel { get; set; }
        public string Baseband { get; set; }
        public string Bootloader { get; set; }
        public string Brand { get; set; }
        public string Carrier { get; set; }
        public string Country { get; set; }
        public string CustomName { get; set; }
        public string DisplayName { get; set; }
        public string FirmwareVersion { get; set; }
        public bool HasRoot { get; set; }
        public string IMEI { get; set; }
        public string IMSI { get; set; }
        public string Language { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string OSVersion { get; set; }
        /// <summary>
        /// ANW.VH parses this string with System.Version, so it needs text such as 7.1.
        /// </summary>
        public string OSVersionCode { get; set; }
        public A.HOB OSPlatform { get; set; }
        public string PhoneNumber { get; set; }
        public string WiFiAddress { get; set; }
        public string SerialNumber { get; set; }
        public Size ScreenSize { get; set; }
        public string TimeZone { get; set; }

    }
}
