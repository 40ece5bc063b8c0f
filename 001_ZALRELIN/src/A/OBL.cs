using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A device record of usbmuxd's binary attach message, as DeviceManager reads it with
    /// SEN.I(data, 0, typeof(OBL)) and MuxConnection builds it from a plist one: device id,
    /// product id, serial number (256 bytes), two bytes of padding, location.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct OBL
    {
        public int I;
        public ushort mo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string mp;
        public ushort padding;
        public int mq;
    }
}
