using System;

namespace A
{
    /// <summary>
    /// The other half of JKO that no file holds: the four-character record code as an integer
    /// and back. The code is kept in the byte order it has in the file, so a code written with
    /// BinaryWriter and read with BinaryReader (both little-endian) gives the same characters.
    /// </summary>
    public static partial class JKO
    {
        public static int I(byte[] bytes, int index)
        {
            return BitConverter.ToInt32(bytes, index);
        }

        private static byte[] fm(int key)
        {
            return BitConverter.GetBytes(key);
        }
    }
}
