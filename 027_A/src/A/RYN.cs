namespace A
{
    /// <summary>
    /// The big-endian converter under the name the parts call; BigEndianBitConverter
    /// (RYN.uz.cs) is the readable copy and does the work. I/Z = GetBytes, I(bytes, index) =
    /// ToUInt32.
    /// </summary>
    public static class RYN
    {
        public static byte[] I(int value) { return BigEndianBitConverter.GetBytes(value); }

        public static byte[] I(short value) { return BigEndianBitConverter.GetBytes(value); }

        public static byte[] I(ushort value) { return BigEndianBitConverter.GetBytes(value); }

        public static byte[] Z(uint value) { return BigEndianBitConverter.GetBytes(value); }

        public static uint I(byte[] value, int startIndex) { return BigEndianBitConverter.ToUInt32(value, startIndex); }
    }
}
