namespace A
{
    /// <summary>
    /// The little-endian converter under the name the parts call; EndianBitConverter (A) is
    /// the readable copy and does the work. I/Z = getBytes, I(bytes, index) = toUInt32.
    /// </summary>
    public static class WKN
    {
        public static byte[] I(int value) { return EndianBitConverter.getBytes(value); }

        public static byte[] I(short value) { return EndianBitConverter.getBytes(value); }

        public static byte[] I(ushort value) { return EndianBitConverter.getBytes(value); }

        public static byte[] Z(uint value) { return EndianBitConverter.getBytes(value); }

        public static uint I(byte[] value, int startIndex) { return EndianBitConverter.toUInt32(value, startIndex); }
    }
}
