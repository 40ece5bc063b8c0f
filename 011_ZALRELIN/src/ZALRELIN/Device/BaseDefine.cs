/*
 * Defines USB constants and a monitor contract: event codes for attach, removal, error and
 * timeout, Apple's vendor id, and vendor-id tables for Android, Windows Phone and BlackBerry
 * devices. An IUsbMonitor is started, fed device notifications carrying bus, vendor, product,
 * serial number and location data, and then stopped.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Device.Interop;

namespace ZALRELIN.Device
{
    public enum UsbEventType : uint
    {
        /// <summary>
        /// The uint base lets Error and Timeout, which exceed int.MaxValue, be declared without
        /// unchecked casts.
        /// </summary>
        OnAttached = 0, /*kUsbEventAttached*/
        /// <summary>
        /// OnRemoved takes the next implicit value, 1.
        /// </summary>
        OnRemoved,      /*kUsbEventRemoved*/
        Error = 0xE00002BC,
        Timeout = 0xE00002D6,
    }

    public enum UsbVenderId : int
    {
        Apple = 0x05AC
    }

    public interface IUsbMonitor
    {
        bool Start();
        /// <summary>
        /// The vendor and product arguments are 16-bit USB ids, so they can be compared with the
        /// vendor enums below after a cast.
        /// </summary>
        bool OnDeviceNotification(int source, byte serid, byte busnum, 
            UInt16 vendor, UInt16 product, byte[] serialnumber, Int32 busaddr, Int32 locationid);
        void Stop();
    }
}

namespace ZALRELIN.Device.Interop
{
    #region 平台相关

    /// <summary>
    /// 安卓
    /// </summary>
    public enum AndroidVenderIds : int
    {
        /// <summary>
        /// Several names share one value, for example TI and TexasInstruments are both 0x0451,
        /// nVidia and NVIDIA are both 0x0955, and Qualcomm and Haier are both 0x05C6. A vendor id
        /// therefore matches either name, but converting the value back to text yields only one of
        /// them.
        /// </summary>
        Google = 0x18d1,
        HTC = 0x0bb4,
        /// <summary>
        /// Samsung, LGE, HUAWEI and ZTE carry the same ids in the Windows Phone table, so a vendor
        /// id alone does not identify the platform.
        /// </summary>
        Samsung = 0x4e8,
        Moto = 0x22b8,
        LGE = 0x1004,
        HUAWEI = 0x12d1,
        Acer = 0x502,
        SonyEricsson = 0xfce,
        FOXCONN = 0x489,
        DELL = 0x413c,
        nVidia = 0x0955,
        GarminAsus = 0x091e,
        Sharp = 0x04dd,
        ZTE = 0x19d2,
        Kyocera = 0x0482,
        Pantech = 0x10A9,
        Qualcomm = 0x5c6,
        OTGV = 0x2257,
        NEC = 0x0409,
        Panasonic = 0x04da,
        Toshiba = 0x0930,
        SK_TELESYS = 0x1F53,
        KT_TECH = 0x2116,
        Asus = 0x0b05,
        Philips = 0x0471,
        TexasInstruments = 0x0451,
        Lenovo = 0x17ef,
        Haier = 0x05C6,
        TCL = 0x1BBB,
        Oppo = 0x22D9,
        CoolPad = 0x1EBF,
        Hisense = 0x109B,
        Cube=0x2207,
        Pegatron=0x1D4D,	//Airis/Cube
        MEIZU = 0x0547,
        MEIZU2 = 0x2A45,
        Sprd = 0x1782,
        Xiaomi = 0x2717,
        Micromax = 0x1C9E,
        LUMIGON = 0x25E3, //Tablet
        Quanta = 0x0408, //Tablet
        INQ_Mobile = 0x2314, //Mobile
        Lab126 = 0x1949, //Tablet
        KOBO = 0x2237, //Tablet
        POSITIVO = 0x1662, //Tablet
        VIZIO = 0xE040, //Tablet
        COMPAL = 0x1219, // Tablet/Mobile
        IRIVER = 0x2420, //MP3
        GIGABYTE = 0x0414,
        FUNAI = 0x0F1C, //TV箱
        TI = 0x0451, 
        NVIDIA = 0x0955,
        Smartisan = 0x29A9, //锤子
        OnePlus = 0x2A70, //一加
        Onkyo = 0x0746,
        Amazon = 0x0E8D, //亚马逊
    }

    /// <summary>
    /// Windows Phone 
    /// </summary>
    public enum WindowsPhoneVenderIds : int
	{
        /// <summary>
        /// 微软
        /// </summary>
        Microsoft = 0x045E,
        /// <summary>
        /// 三星
        /// </summary>
		Samsung = 0x4e8,
        /// <summary>
        /// LG
        /// </summary>
		LGE = 0x1004,
        /// <summary>
        /// 华为
        /// </summary>
		HUAWEI = 0x12d1,
        /// <summary>
        /// 中兴
        /// </summary>
        ZTE = 0x19d2,
        /// <summary>
        /// 诺基亚
        /// </summary>
        NOKIA = 0x0421,
			
	}

    /// <summary>
    /// BlackBerry
    /// </summary>
    public enum BlackBerryVenderIds : int
    {
        RIM = 0x0FCA,
    }
    #endregion
}
