using System.Drawing;
using System.Drawing.Imaging;

namespace A
{
	/// <summary>
	/// Conversions the media code shares: a four-character code between its text and its number
	/// (first character in the low byte), and a pixel format to and from its bits per pixel.
	/// </summary>
	public static class KAR
	{
		/// <summary>"YV12" gives 'Y' | 'V' &lt;&lt; 8 | '1' &lt;&lt; 16 | '2' &lt;&lt; 24; a shorter text is padded with spaces.</summary>
		public static uint I(string fourCC)
		{
			string text = (fourCC ?? string.Empty).PadRight(4);
			return (uint)(byte)text[0] | (uint)(byte)text[1] << 8 | (uint)(byte)text[2] << 16 | (uint)(byte)text[3] << 24;
		}

		/// <summary>The four characters of a code, low byte first.</summary>
		public static string Z(uint fourCC)
		{
			return new string(new char[] { (char)(fourCC & 0xFF), (char)(fourCC >> 8 & 0xFF), (char)(fourCC >> 16 & 0xFF), (char)(fourCC >> 24) });
		}

		/// <summary>Bits per pixel of a pixel format.</summary>
		public static int I(PixelFormat pixelFormat)
		{
			return Image.GetPixelFormatSize(pixelFormat);
		}

		/// <summary>The pixel format of a bitmap header's bit count; Undefined for a count it does not know.</summary>
		public static PixelFormat Z(int bitCount)
		{
			switch (bitCount)
			{
				case 1:
					return PixelFormat.Format1bppIndexed;
				case 4:
					return PixelFormat.Format4bppIndexed;
				case 8:
					return PixelFormat.Format8bppIndexed;
				case 16:
					return PixelFormat.Format16bppRgb555;
				case 24:
					return PixelFormat.Format24bppRgb;
				case 32:
					return PixelFormat.Format32bppArgb;
				default:
					return PixelFormat.Undefined;
			}
		}
	}
}
