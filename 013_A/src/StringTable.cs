/*
 * Resolves strings by byte offset in a table decoded once from an embedded resource. The static
 * constructor opens the resource named by a base64 literal and decodes it with ResourceDecoder;
 * Get reads a length prefix and returns that many bytes as UTF-16.
 */
using global::System;
using global::System.IO;
using global::System.Reflection;
using global::System.Text;

namespace A
{
	internal class StringTable
	{
		internal static readonly byte[] data;

		static StringTable()
		{
			if (data == null)
			{
				string s = "RHJpdmVyTWFuYWdlciQ=";
				byte[] bytes = Convert.FromBase64String(s);
				s = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
				data = ResourceDecoder.Decode(97L, manifestResourceStream);
			}
		}


		/// <summary>
		/// The prefix counts bytes. High bit clear: one-byte length. Bits 10: 14-bit length over
		/// two bytes. Bits 11: 30-bit length over four bytes. Example: 0x81 0x02 gives (0x01
		/// &lt;&lt; 8) | 0x02 = 258 bytes, 129 characters. A zero length returns an empty string;
		/// other results are interned.
		/// </summary>
		internal static string Get(int offset)
		{
			int num = 0;
			if ((data[offset] & 128) == 0)
			{
				num = data[offset];
				offset++;
			}
			else if ((data[offset] & 64) == 0)
			{
				num = (data[offset] & -129) << 8;
				num |= data[offset + 1];
				offset += 2;
			}
			else
			{
				num = (data[offset] & -193) << 24;
				num |= data[offset + 1] << 16;
				num |= data[offset + 2] << 8;
				num |= data[offset + 3];
				offset += 4;
			}
			if (num < 1)
			{
				return string.Empty;
			}
			string s = Encoding.Unicode.GetString(data, offset, num);
			return string.Intern(s);
		}
	}
}
