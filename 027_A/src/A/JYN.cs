using Swap = Spirit.EndianBitConverter;

namespace A
{
    /// <summary>
    /// Byte-order helpers under the names the readers, writers and converters of this part
    /// call; Spirit.EndianBitConverter is their readable copy and does the work.
    /// *W = plain byte swaps; the others turn a value from or to big-endian order on this host
    /// (a swap on little-endian hosts, nothing on big-endian ones).
    /// </summary>
    internal static class JYN
    {
        // plain swaps (BigEndianBitConverter, EndianBitConverter)
        internal static short PW(short n) { return Swap.SwapInt16LEBytes(n); }
        internal static int SW(int n) { return Swap.SwapInt32LEBytes(n); }
        internal static long XW(long n) { return Swap.SwapInt64LEBytes(n); }
        internal static ushort NW(ushort n) { return Swap.SwapUInt16LEBytes(n); }
        internal static uint IW(uint n) { return Swap.SwapUInt32LEBytes(n); }
        internal static ulong RW(ulong n) { return Swap.SwapUInt64LEBytes(n); }
        internal static float MW(float n) { return Swap.SwapSingleEBytes(n); }
        internal static double JW(double n) { return Swap.SwapDoubleLEBytes(n); }

        // BigEndianWriter
        internal static float BL(float n) { return Swap.ToSingle(n); }
        internal static double VL(double n) { return Swap.ToDouble(n); }
        internal static short I(short n) { return Swap.ToInt16(n); }
        internal static int Z(int n) { return Swap.ToInt32(n); }
        internal static long DL(long n) { return Swap.ToInt64(n); }
        internal static ushort LL(ushort n) { return Swap.ToUInt16(n); }
        internal static uint WL(uint n) { return Swap.ToUInt32(n); }
        internal static ulong QL(ulong n) { return Swap.ToUInt64(n); }

        // BigEndianReader
        internal static short SL(short n) { return Swap.ReadInt16(n); }
        internal static int PL(int n) { return Swap.ReadInt32(n); }
        internal static long OL(long n) { return Swap.ReadInt64(n); }
        internal static ushort IL(ushort n) { return Swap.ReadUInt16(n); }
        internal static uint NL(uint n) { return Swap.ReadUInt32(n); }
        internal static ulong XL(ulong n) { return Swap.ReadUInt64(n); }

        // SourceWriter
        internal static float VW(float n) { return Swap.ToSingle(n); }
        internal static double OW(double n) { return Swap.ToDouble(n); }
        internal static short LW(short n) { return Swap.ToInt16(n); }
        internal static int DW(int n) { return Swap.ToInt32(n); }
        internal static long UL(long n) { return Swap.ToInt64(n); }
        internal static ushort BW(ushort n) { return Swap.ToUInt16(n); }
        internal static uint QW(uint n) { return Swap.ToUInt32(n); }
        internal static ulong WW(ulong n) { return Swap.ToUInt64(n); }

        // SourceReader
        internal static short TL(short n) { return Swap.ReadInt16(n); }
        internal static int HL(int n) { return Swap.ReadInt32(n); }
        internal static long ZL(long n) { return Swap.ReadInt64(n); }
        internal static ushort GL(ushort n) { return Swap.ReadUInt16(n); }
        internal static uint YL(uint n) { return Swap.ReadUInt32(n); }
        internal static ulong EL(ulong n) { return Swap.ReadUInt64(n); }
    }
}
