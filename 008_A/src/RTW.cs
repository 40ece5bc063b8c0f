/*
 * Loads a string table once from a manifest resource of this assembly, unpacked by ITW, and serves
 * length-prefixed UTF-16 strings from it by byte offset.
 */
using System;
using System.Reflection;
using System.Text;
using System.IO;
namespace A
{
    internal class RTW
    {
        // Fields
        internal static readonly byte[] l;
        static RTW()
        {
            if (RTW.l == null)
            {
                // The resource name is stored as Base64 of its UTF-8 bytes.
                string s = "Q09NLk5ldCQ=";
                byte[] array = Convert.FromBase64String(s);
                s = Encoding.UTF8.GetString(array, 0, array.Length);
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                RTW.l = ITW.I(97L, manifestResourceStream);
            }
        }

        // Methods
        public RTW()
        {
        }

        /// <summary>
        /// Length prefix: a clear top bit means one byte (0 to 127); bits 10 mean two bytes with 14
        /// length bits; bits 11 mean four bytes with 30. For example, 0x81 0x04 gives (1 &lt;&lt;
        /// 8) | 4 = 260 bytes, or 130 characters, read from two bytes later.
        /// </summary>
        internal static string I(int offset)
        {
            int length = 0;
            if ((RTW.l[offset] & 128) == 0)
            {
                length = (int) RTW.l[offset];
                offset++;

            }
            else if ((RTW.l[offset] & 64) == 0)
            {
                length = (int) (RTW.l[offset] & 127) << 8;
                length |= (int) RTW.l[offset + 1];
                offset += 2;

            }
            else
            {
                length = (int) (RTW.l[offset] & 63) << 24;
                length |= (int) RTW.l[offset + 1] << 16;
                length |= (int) RTW.l[offset + 2] << 8;
                length |= (int) RTW.l[offset + 3];
                offset += 4;

            }
            if (length < 1)
            {
                return string.Empty;
            }
            // The length counts bytes, not characters. Interning makes repeated lookups at the
            // same offset return one shared string instance.
            string text = Encoding.Unicode.GetString(RTW.l, offset, length);
            return string.Intern(text);
        }
    }
}
