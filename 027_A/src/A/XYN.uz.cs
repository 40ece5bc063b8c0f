/*
 * Provides the entry point that turns a byte array into a string. Encode rejects null with
 * ArgumentNullException; otherwise it hands the whole array to Z, starting at offset 0 with the
 * length from YFN.I.
 */
namespace A
{
    using System;

    public static partial class Base64Encoding
    {
        private static readonly char[] table;
        private const char terminator = '\0';

        public static string Encode(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(WFN.I(0x2f));
            }
            return Z(data, 0, (int) YFN.I(data));
        }

        private static int GetEncodedLength(int length)
        {
            // Four output characters per full three-byte group, plus four more for any partial
            // group: 10 bytes give 3 * 4 = 12, the remainder of 1 adds 4, so 16; 0 bytes give 0.
            int num = (length / 3) * 4;
            int num2 = num;
            if ((length % 3) != 0)
            {
                num2 += 4;
            }
            return num2;
        }
    }
}
