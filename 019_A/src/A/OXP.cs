/*
 * Declares a device description. Its read-only identity strings cover serial number, brand, maker,
 * model, carrier, phone number and hardware identifiers. It also gives software versions, screen
 * Size, locale, battery level and status, and a root flag. CustomName is settable. The interface
 * further exposes an HOB PH and an XXP BH, QH taking a TOB, and three events; SXP shares the HOB
 * type.
 */
using System.Drawing;
using System.Xml.Serialization;
using ZALRELIN.Device;
namespace A {
    public interface OXP : HIN {
        string SerialNumber {
            get;
        }
        string Brand {
            get;
        }
        string Manufacturer {
            get;
        }
        string Model {
            get;
        }
        HOB PH {
            get;
        }
        string DisplayName {
            get;
        }
        string CustomName {
            get; set;
        }
        string Carrier {
            get;
        }
        string PhoneNumber {
            get;
        }
        string WiFiAddress {
            get;
        }
        string IMEI {
            get;
        }
        string IMSI {
            get;
        }
        string OSVersion {
            get;
        }
        /// <summary>
        /// VH is a System.Version, which compares by component, unlike the OSVersion and
        /// FirmwareVersion strings. For example, 10.0 sorts after 9.0 as a Version but before it as
        /// text.
        /// </summary>
        System.Version VH {
            get;
        }
        string FirmwareVersion {
            get;
        }
        Size ScreenSize {
            get;
        }
        string Language {
            get;
        }
        string Country {
            get;
        }
        string Bootloader {
            get;
        }
        string Baseband {
            get;
        }
        string BatteryLevel {
            get;
        }
        string TimeZone {
            get;
        }
        [XmlIgnore]
        MXP BatteryStatus {
            get;
        }
        bool HasRoot {
            get;
        }
        void QH(TOB I);
        [XmlIgnore]
        XXP BH {
            get;
        }
        /// <summary>
        /// Of the three events, SH uses the library SyncCompletedHandler, XH a plain EventHandler,
        /// and NH the NXP delegate with its IXP argument.
        /// </summary>
        event ZALRELIN.Device.SyncCompletedHandler SH;
        event System.EventHandler XH;
        event NXP NH;
    }
}
