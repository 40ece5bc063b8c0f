/*
 * Decodes a named manifest resource once, in the static constructor through ISN.Decode, and reads
 * length-prefixed UTF-16 strings from the result by byte offset.
 */
using System;
using System.IO;
using System.Reflection;

namespace DevicesUtilities
{
	class RSN
	{
		internal static readonly byte[] s_data;

		static RSN()
		{
			if (s_data == null)
			{
				string szRn = "U3ltYmlhbkRldmljZSQ=";
				byte[] bBuf = Convert.FromBase64String(szRn);
				szRn = System.Text.Encoding.UTF8.GetString(bBuf, 0, bBuf.Length);
				Stream o_Stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(szRn);
				s_data = ISN.Decode(97, o_Stream);
			}
		}

		public RSN()
		{}

		/// <summary>
		/// The prefix gives a length in bytes. If the top bit is clear, it is one byte (0–127); top
		/// bits 10 mean two bytes holding 14 bits, and 11 means four bytes holding 30 bits; e.g.
		/// 0x81 0x02 gives 258. Text is interned, and length 0 gives String.Empty.
		/// </summary>
		internal static string GetString(int offset)
		{
			int length = 0;

			if((s_data[offset] & 0x80) ==0x00)
			{
				length = s_data[offset];
				offset++;
			}
			else if((s_data[offset] & 0x40) ==0x00)
			{
				length = (s_data[offset] & ~0x80) << 8;
				length |= s_data[offset+1];
				offset+=2;
			}
			else
			{
			    length = (s_data[offset] & ~0xC0) << 24;
			    length |= s_data[offset+1] << 16;
			    length |= s_data[offset+2] << 8;
			    length |= s_data[offset+3];
			    offset+=4;
			}
		
			if(length >= 1)
			{
				string s = System.Text.Encoding.Unicode.GetString(s_data, offset, length);
				return String.Intern(s);
			}

			return String.Empty;
		}
	}
}
