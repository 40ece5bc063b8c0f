using System;
using System.IO;
using System.Reflection;
using System.Text;
namespace A
{
	
	internal class ZQI
	{
		internal static readonly byte[] stringData;

		static ZQI ()
		{
			if (stringData == null) {
				string resourceName = "V2luUGhvbmVCYWNrdXBEZXZpY2Uk";
				byte[] bytes = Convert.FromBase64String (resourceName);
				resourceName = Encoding.UTF8.GetString (bytes, 0, bytes.Length);
				Stream stream = Assembly.GetExecutingAssembly ().GetManifestResourceStream (resourceName);
				stringData = HQI.I (97L, stream);
			}
		}

		public ZQI ()
		{
		}

		internal static string I (int offset)
		{
			int length = 0;
			// The high bits of the first byte pick the prefix size. 0xxxxxxx is a one-byte length;
			// 10xxxxxx is a two-byte length with 14 bits; 11xxxxxx is a four-byte length with 30
			// bits. For example, bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 258.
			if ((stringData[offset] & 128) == 0) {
				length = stringData[offset];
				offset++;
			}
			 else if ((stringData[offset] & 64) == 0) {
				length = (stringData[offset] & 0x7F) << 8;
				length |= stringData[offset + 1];
				offset += 2;
			}
			 else {
				length = (stringData[offset] & 0x3F) << 24;
				length |= stringData[offset + 1] << 16;
				length |= stringData[offset + 2] << 8;
				length |= stringData[offset + 3];
				offset += 4;
			}
			// A zero length gives string.Empty. The length counts bytes, so 6 bytes decode to
			// three UTF-16 characters.
			if (length < 1) {
				return string.Empty;
			}
			string value = Encoding.Unicode.GetString (stringData, offset, length);
			// Interning makes repeated calls for the same offset return the same instance.
			return string.Intern (value);
		}
	}
}
