using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
	internal class IJ
	{
		internal static readonly byte[] ap;
		/// <summary>
		/// The table is loaded once per AppDomain by the static constructor. If the resource is
		/// absent, every later lookup depends on what NJ.DecryptC returns for a null stream.
		/// </summary>
		static IJ()
		{
			if (IJ.ap == null) {
				string name = "QW5kcm9pZERldmljZSQ=";
				byte[] bytes = Convert.FromBase64String(name);
				name = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				IJ.ap = NJ.DecryptC(97L, stream);
			}
		}

		/// <summary>
		/// Reads a length-prefixed UTF-16 string at a byte offset in the resource table. A clear
		/// top bit means a one-byte length. Bits 10 mean a two-byte length with the top bit masked
		/// off. Bits 11 mean a four-byte length with the top two bits masked off. The length counts
		/// bytes, not characters.
		/// </summary>
		internal static string I(int offset)
		{
			int length = 0;
			if ((IJ.ap[offset] & 128) == 0) {
				length = IJ.ap[offset];
				offset++;
			} else if ((IJ.ap[offset] & 64) == 0) {
				length = (IJ.ap[offset] & -129) << 8;
				length |= IJ.ap[offset + 1];
				offset += 2;
			} else {
				length = (IJ.ap[offset] & -193) << 24;
				length |= IJ.ap[offset + 1] << 16;
				length |= IJ.ap[offset + 2] << 8;
				length |= IJ.ap[offset + 3];
				offset += 4;
			}

			// A zero length yields an empty string without touching the bytes that follow the
			// prefix.
			if (length < 1) {
				return String.Empty;
			}

			string str = Encoding.Unicode.GetString(IJ.ap, offset, length);
			// Interning makes repeated lookups of the same offset return one shared string
			// instance.
			return String.Intern(str);
		}
	}
}
