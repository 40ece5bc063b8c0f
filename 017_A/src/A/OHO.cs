/*
 * Reads a byte table once, in the static constructor. It decodes a Base64 resource name, opens
 * that embedded resource stream and passes it through VHO.I. It then reads length-prefixed UTF-16
 * strings out of the table by offset and interns them.
 */
using System;
using System.IO;
using System.Reflection;

namespace A
{
	internal class OHO
	{
		internal static readonly byte[] w;
		static OHO ()
		{
string resourceName = "aVR1bmVzQmFja3VwRGV2aWNlJA=="
;
byte[] bytes = Convert.FromBase64String(resourceName);
resourceName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
w = VHO.I(97, stream);
		}
		internal static string I(int offset)
		{
// A lead byte below 0x80 is itself the length; a 10 prefix starts a two-byte length and a 11
// prefix a four-byte one, with the prefix bits masked off. For example 0x81 0x02 gives a length of
// 258 bytes, and the text starts two bytes later. The length counts bytes, not characters, and 0
// gives an empty string.
int length = 0;
if ((OHO.w[offset] & 0x80) == 0)
{
length = OHO.w[offset];
offset += 1;
}
else if ((OHO.w[offset] & 0x40) == 0)
{
length = ((OHO.w[offset] & 0x7f) << 8);
length |= w[offset + 1];
offset += 2;
}
else 
{
length = ((OHO.w[offset] & 0x3f) << 24);
length |= (w[offset + 1] << 16);
length |= (w[offset + 2] << 8);
length |= w[offset + 3];
offset += 4;
}
if (length < 1)
	return string.Empty;
string result = System.Text.Encoding.Unicode.GetString(w, offset, length);
return string.Intern(result);
		} 
	}
}
