using System.Globalization;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
	/// <summary>
	/// Tells PersonName whether a name part is written in an East Asian script, and whether the
	/// current culture writes names family name first.
	/// </summary>
	internal static class NameCulture
	{
		/// <summary>True when the text holds a Han, Kana or Hangul character.</summary>
		internal static bool IsEastAsian(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			foreach (char c in text)
			{
				if ((c >= '\u3040' && c <= '\u30FF')      // Hiragana, Katakana
					|| (c >= '\u3100' && c <= '\u312F')   // Bopomofo
					|| (c >= '\u3130' && c <= '\u318F')   // Hangul compatibility jamo
					|| (c >= '\u3400' && c <= '\u4DBF')   // CJK extension A
					|| (c >= '\u4E00' && c <= '\u9FFF')   // CJK unified ideographs
					|| (c >= '\uAC00' && c <= '\uD7AF')   // Hangul syllables
					|| (c >= '\uF900' && c <= '\uFAFF')   // CJK compatibility ideographs
					|| (c >= '\uFF66' && c <= '\uFF9F'))  // half-width Katakana
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>True when the current UI culture is Chinese, Japanese or Korean.</summary>
		internal static bool IsEastAsian()
		{
			string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return language == "zh" || language == "ja" || language == "ko";
		}
	}
}
