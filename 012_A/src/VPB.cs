/*
 * Holds a string table that the static constructor reads from a named embedded resource and
 * unpacks with BPB, and returns strings from it by byte offset. JOB and the LPB code in SMN.cs
 * pass such offsets.
 */
using System;
using System.Reflection;
using A;
using System.Text;
using System.IO;

namespace A
{
  internal class VPB
  {
    internal static readonly byte[] stringTable;

    static VPB()
    {
      if (stringTable == null)
      {
        var resourceName = "RGV2aWNlSW5mbyQ=";
        byte[] data = System.Convert.FromBase64String(resourceName);
        resourceName = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        stringTable = BPB.I(97L, s);
      }
    }

    /// <summary>
    /// The offset points at a length prefix of one byte below 0x80, two bytes when the top bits are
    /// 10, or four bytes when they are 11, followed by that many bytes of UTF-16 text. For example,
    /// bytes 0x81 0x04 give length 260, which is 130 characters, and a length of zero returns an
    /// empty string.
    /// </summary>
    internal static string I(int I)
    {
      int length = 0;
      if ((VPB.stringTable[I] & 0x80) == 0)
      {
        length = (int) VPB.stringTable[I];
        ++I;
      }
      else if ((VPB.stringTable[I] & 0x40) == 0)
      {
        length = ((int) VPB.stringTable[I] & 0x7F) << 8;
        length |= (int) VPB.stringTable[I + 1];
        I += 2;
      }
      else
      {
        length = ((int) VPB.stringTable[I] & 0x3F) << 24;
        length |= (int) VPB.stringTable[I + 1] << 16;
        length |= (int) VPB.stringTable[I + 2] << 8;
        length |= (int) VPB.stringTable[I + 3];
        I += 4;
      }
      if (length < 1)
        return string.Empty;
      string text = System.Text.Encoding.Unicode.GetString(VPB.stringTable, I, length);

      return string.Intern(text);
    }

    public VPB()
    {
    }
  }

    public class JOB : DeviceInfoException
      {
        public JOB(string I, int Z)
          : base(I)
        {
          this.HResult = Z;
        }

        /// <summary>
        /// Uses the table string at offset 800 as the message and 7 as the HResult.
        /// </summary>
        public JOB()
          : base(VPB.I(800), 7)
        {}
      }
}
