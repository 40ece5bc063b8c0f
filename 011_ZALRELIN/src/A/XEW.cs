using System.Runtime.InteropServices;

namespace A
{
    /// <summary>A UUID's sixteen bytes by value (CFUUIDBytes), as QueryInterface takes an interface id.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct XEW
    {
        public byte Byte0, Byte1, Byte2, Byte3, Byte4, Byte5, Byte6, Byte7;
        public byte Byte8, Byte9, Byte10, Byte11, Byte12, Byte13, Byte14, Byte15;
    }
}
