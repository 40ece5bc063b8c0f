/*
 * Helpers for comparing, building and cleaning file-system paths and names. Comparison ignores
 * case under the current culture and tolerates one trailing directory separator. Combine folds
 * segments left to right through Path.Combine, while Join folds them through NKN.Z. The cleaning
 * methods swap each character the platform reports as invalid for a replacement. The rest create
 * an empty, uniquely named file and match extensions or strings against a list without regard to
 * case.
 */
using System;
using System.IO;
using System.Text;

namespace A
{
	public static class PathUtility
	{
		public static bool IsSamePath(string path1, string path2)
		{
			bool result;
			// Null or empty input on either side never counts as the same path, even when both are
			// empty.
			if ( !string.IsNullOrEmpty(path1) && !string.IsNullOrEmpty(path2) )
			{
				if ( string.Equals(path1, path2, StringComparison.CurrentCultureIgnoreCase) )
				{
					result = true;
					return result;
				}
				// When the lengths differ by exactly one, the longer path matches if its extra
				// last character is the directory separator and the rest equals the shorter one.
				// For example, on Windows "C:\data\" against "C:\data" gives num = 1 and a
				// trailing '\', and the first 7 characters are equal, so the result is true.
				int num = path1.Length - path2.Length;
				if ( num == 1 )
				{
					if ( path1[path1.Length - 1] == Path.DirectorySeparatorChar )
					{
						bool result2 = string.Compare(path1, 0, path2, 0, path2.Length, StringComparison.CurrentCultureIgnoreCase) == 0;
						return result2;
					}
				}
				else
				{
					if ( num == -1 && path2[path2.Length - 1] == Path.DirectorySeparatorChar )
					{
						bool result2 = string.Compare(path1, 0, path2, 0, path1.Length, StringComparison.CurrentCultureIgnoreCase) == 0;
						return result2;
					}
				}
			}
			result = false;
			return result;
		}
		public static string Combine(string path1, string path2)
		{
			return Path.Combine(path1, path2);
		}
		public static string Combine(string path1, string path2, string path3)
		{
			return Path.Combine(Path.Combine(path1, path2), path3);
		}
		public static string Combine(string path1, string path2, string path3, string path4)
		{
			return Path.Combine(Path.Combine(Path.Combine(path1, path2), path3), path4);
		}
		public static string Combine(string path1, string path2, string path3, string path4, string path5)
		{
			return Path.Combine(Path.Combine(Path.Combine(Path.Combine(path1, path2), path3), path4), path5);
		}
		public static string Combine(params string[] paths)
		{
			// A rooted later segment follows Path.Combine's rule and discards what came before it.
			// An empty array yields an empty string, and a single path is returned as is.
			bool flag = paths.Length > 0;
			string result;
			if ( flag )
			{
				string text = paths[0];
				for ( int i = 1; i < paths.Length; i++ )
				{
					text = Path.Combine(text, paths[i]);
				}
				result = text;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
		public static string Join(params string[] parts)
		{
			bool flag = parts.Length > 0;
			string result;
			if ( flag )
			{
				string text = parts[0];
				for ( int i = 1; i < parts.Length; i++ )
				{
					text = Join(text, parts[i]);
				}
				result = text;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
		public static string Join(string part1, string part2)
		{
			return NKN.Z(part1, part2);
		}
		public static string Join(string part1, string part2, string part3)
		{
			return NKN.Z(NKN.Z(part1, part2), part3);
		}
		public static bool IsInvalidFileName(string fileName)
		{
			return fileName == null || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
		}
		public static bool HasUnmappableChars(string text)
		{
			// Round-trips the text through the system default code page, where characters it
			// cannot represent come back as '?', which the check then finds.
			string @string = Encoding.Default.GetString(Encoding.Convert(Encoding.Unicode, Encoding.Default, Encoding.Unicode.GetBytes(text)));
			return @string.IndexOf('?') >= 0;
		}
		public static string ReplaceInvalidFileNameChars(string fileName, char replaceChar)
		{
			bool flag = fileName == null;
			string result;
			if ( flag )
			{
				result = string.Empty;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder(fileName.Length);
				// Null input yields an empty string. This uses the file-name invalid set, which
				// also holds '/', so a separator is replaced here but kept by
				// ReplaceInvalidPathChars below.
				char[] invalidPathChars = Path.GetInvalidFileNameChars();
				for ( int i = 0; i < fileName.Length; i++ )
				{
					char c = fileName[i];
					if ( PathUtility.IsOneOf(c, invalidPathChars) )
					{
						stringBuilder.Append(replaceChar);
					}
					else
					{
						stringBuilder.Append(c);
					}
				}
				result = stringBuilder.ToString();
			}
			return result;
		}
		public static string ReplaceInvalidFileNameChars(string fileName)
		{
			return PathUtility.ReplaceInvalidFileNameChars(fileName, ' ');
		}
		public static string ReplaceInvalidPathChars(string path, char replaceChar)
		{
			bool flag = path == null;
			string result;
			if ( flag )
			{
				result = string.Empty;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder(path.Length);
				char[] invalidPathChars = Path.GetInvalidPathChars();
				for ( int i = 0; i < path.Length; i++ )
				{
					char c = path[i];
					if ( PathUtility.IsOneOf(c, invalidPathChars) )
					{
						stringBuilder.Append(replaceChar);
					}
					else
					{
						stringBuilder.Append(c);
					}
				}
				result = stringBuilder.ToString();
			}
			return result;
		}
		private static bool IsOneOf(char value, char[] chars)
		{
			char[] array = chars;
			int index = 0;
			while ( index < array.Length )
			{
				char c = array[index];
				bool flag = value == c;
				if ( flag )
				{
					bool result = true;
					return result;
				}
				index++;
			}
			return false;
		}
		public static string CreateTempFile(string name, string extension, string directory)
		{
			string text = string.Empty;
			bool flag = string.IsNullOrEmpty(directory);
			if ( flag )
			{
				// A null or empty directory falls back to the temp folder, and a missing directory
				// is created before the file is written into it.
				directory = Path.GetTempPath();
			}
			bool flag2 = !Directory.Exists(directory);
			if ( flag2 )
			{
				Directory.CreateDirectory(directory);
			}
			// A new GUID is passed with the name to MFN.I on every call, and the given extension
			// then replaces any extension the resulting name has.
			text = MFN.I(name, Guid.NewGuid().ToString());
			text = Path.ChangeExtension(text, extension);
			text = Path.Combine(directory, text);
			using ( FileStream fileStream = new FileInfo(text).Create() )
			{
				fileStream.Close();
			}
			return text;
		}
		public static bool HasExtension(string[] extensions, string fileName)
		{
			// The value from NKN.QL is stripped of all leading dots before comparison, so a list
			// entry that begins with a dot, such as ".txt", never matches.
			string extension = NKN.QL(fileName).TrimStart('.').ToLower();
			return Array.Exists<string>(extensions, item => string.Equals(item, extension, StringComparison.CurrentCultureIgnoreCase));
		}
		public static bool ContainsIgnoreCase(string[] items, string value)
		{
			return Array.Exists<string>(items, item => string.Equals(item, value, StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
