using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// The 16-byte usbmuxd message header as MuxConnection sends and reads it: whole length
    /// (header included), protocol version, message type, tag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WBL
    {
        public int I;
        public int Z;
        public LBL ml;
        public int DL;
    }
}
