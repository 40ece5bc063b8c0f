using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
    internal class LYR
    {
        internal static readonly byte[] g;

        static LYR()
        {
            if (LYR.g == null)
            {
                string str = "V3NNdWx0aW1lZGlhJA==";
                byte[] numArray = Convert.FromBase64String(str);
                str = Encoding.UTF8.GetString(numArray, 0, numArray.Length);
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(str);
                LYR.g = DYR.I(97L, manifestResourceStream);
            }
        }

        internal static string I(int offset)
        {
            // The prefix takes 1, 2 or 4 bytes, chosen by the top two bits of its first byte: 0x,
            // 10 or 11, with those marker bits masked off. Example: bytes 0x81 0x04 give (0x01 <<
            // 8) | 0x04 = 260 bytes of text.
            int num = 0;
            if ((LYR.g[offset] & 128) == 0)
            {
                num = LYR.g[offset];
                offset++;
            }
            else if ((LYR.g[offset] & 64) == 0)
            {
                num = (LYR.g[offset] & -129) << 8;
                num = num | LYR.g[offset + 1];
                offset += 2;
            }
            else
            {
                num = (LYR.g[offset] & -193) << 24;
                num = num | LYR.g[offset + 1] << 16;
                num = num | LYR.g[offset + 2] << 8;
                num = num | LYR.g[offset + 3];
                offset += 4;
            }
            // A length of zero yields the empty string without reading any text.
            if (num < 1)
            {
                return string.Empty;
            }
            string str = Encoding.Unicode.GetString(LYR.g, offset, num);
            string str1 = string.Intern(str);
            return str1;
        }
    }
}
