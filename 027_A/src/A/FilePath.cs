/*
 * Splits and joins path strings by character scanning only, without touching the file system. Both
 * '/' and '\' count as directory separators and ':' counts as the volume separator, so Windows and
 * Unix forms are handled alike. Most queries scan backward and stop at the last separator.
 * GetRootLength decides how much of the front is root and feeds GetDirectoryName and GetPathRoot,
 * while Combine rewrites backslashes to '/' through ToSlash.
 */
using System;

namespace A
{
	/// <summary>
	/// ファイルパス編集ツール．
	/// </summary>
	/// <remarks>
	/// スレッドセーフ．
	/// </remarks>
	public static class FilePath
	{
		/// <summary>
		/// パス区切り文字．
		/// </summary>
		public static readonly char DirectorySeparatorChar = '/';

		/// <summary>
		/// パス区切り文字．
		/// </summary>
		public static readonly char AltDirectorySeparatorChar = '\\';

		/// <summary>
		/// パス区切り文字．
		/// </summary>
		public static readonly char VolumeSeparatorChar = ':';

		/// <summary>
		/// パス区切り文字．
		/// </summary>
		public static readonly char PathSeparatorChar = ':';

		/// <summary>
		/// ファイル名(サフィックス含む)を部分パスから取り出す．
		/// </summary>
		/// <param name="path">部分パス．</param>
		/// <returns>ファイル名部分のみのパス．</returns>
		public static string GetFileName(string path)
		{
			if (path != null) {
				CheckPath(path);
				int length = path.Length;
				int index = length;
				// Returns what follows the last '/', '\' or ':', so "C:\a\b.txt" gives "b.txt" and
				// "C:b" gives "b". A path with none of these, including the empty string, comes
				// back unchanged.
				while((index = index - 1) >= 0) {
					char c = path[index];
					if (c == DirectorySeparatorChar || c == AltDirectorySeparatorChar || c == VolumeSeparatorChar) {
						return path.Substring(index + 1, length - index - 1);
					}
				}
			}
			return path;
		}

		/// <summary>
		/// サフィックスを削除．
		/// </summary>
		/// <param name="path">_path．</param>
		/// <returns>_pathからサフィックスを削除した文字列．</returns>
		public static string GetFileNameWithoutExtension(string path)
		{
			path = FilePath.GetFileName(path);
			if (path == null) {
				return null;
			}
			// Only the file name is searched, so a dot in a directory name is ignored; "a.tar.gz"
			// gives "a.tar" and ".profile" gives an empty string.
			int index = path.LastIndexOf('.');
			if (index == -1) {
				return path;
			}
			return path.Substring(0, index);
		}

		/// <summary>
		/// ディレクトリ部分を取り出す．
		/// </summary>
		/// <param name="path">部分パス．</param>
		/// <returns>ディレクトリ部分のみのパス．</returns>
		public static string GetDirectoryName(string path)
		{
			if (path != null) {
				CheckPath(path);
				int rootLength = GetRootLength(path);
				if (path.Length > rootLength) {
					int index = path.Length;

					// ルートのみのときは return null;
					if (index == rootLength) {
						return null;
					}
					// Steps back toward the root and stops at the last '/' or '\', never crossing
					// rootLength, and ':' is not a stop here. "/a/b" stops at index 2 and gives
					// "/a", "/a" stops at the root and gives "/", and "a" gives an empty string.
					while((index > rootLength) && (path[index = index - 1] != DirectorySeparatorChar) && (path[index] != AltDirectorySeparatorChar)) {
						;
					}
					return path.Substring(0, index);
				}
			}
			
			return null;
		}

		/// <summary>
		/// 絶対パス指定判定．
		/// </summary>
		/// <param name="path">判定対象となる経路．</param>
		/// <returns>絶対パス指定のとき <c>true</c>，それ以外は <c>false</c>．</returns>
		public static bool IsPathRooted(string path)
		{
			if (path != null) {
				CheckPath(path);
				int length = path.Length;
				// "C:x" counts as rooted because ':' is the second character; "x" does not.
				if (length >= 1 && (path[0] == DirectorySeparatorChar || path[0] == AltDirectorySeparatorChar) || length >= 2 && path[1] == VolumeSeparatorChar) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ドライブレターを取得．
		/// </summary>
		/// <param name="path">部分パス．</param>
		/// <returns>ドライブレター．UNC の場合はシェア名を含む．</returns>
		public static string GetPathRoot(string path)
		{
			if (path == null) {
				return null;
			}
			// GetRootLength でルートパスに含まれる文字の位置が得られる．
			// つまり，その位置までの文字列はルートを指す．
			return path.Substring(0, GetRootLength(path));
		}

		/// <summary>
		/// ルートパスに含まれる文字の位置を返す．
		/// </summary>
		/// <remarks>
		/// Unix のルートはスラッシュ，Windows ではドライブレターとスラッシュが含まれる．<br/>
		/// 
		/// 例えば，
		/// <list type="">
		/// <item>X:\asdf.txt は 3．</item>
		/// <item>/d/asdf/　は 1．</item>
		/// </list>
		/// である．
		/// </remarks>
		internal static int GetRootLength(string path)
		{
			CheckPath(path);

			int index = 0;
			int length = path.Length;
			if (length >= 1) {
				if (FilePath.IsDirectorySeparator(path[0])) {
					index = 1;
					if (length >= 2) {
						if (FilePath.IsDirectorySeparator(path[1])) {
							index = 2;
							// UNC のときはサーバ名とシェア名までをルートとする．
							int separators = 2;
							// After two leading separators, the counter lets the first separator
							// after the server name pass and stops at the second one. So
							// "\\srv\sh\x" yields 8 and the root is "\\srv\sh"; without a second
							// separator the scan runs to the end.
							while (index < length && (path[index] != DirectorySeparatorChar && path[index] != AltDirectorySeparatorChar || (separators = separators - 1) > 0)) {
								index++;
							}
						}
					}
					return index;
				}
			}
			// Win/standard
			if (length >= 2) {
				// A second-character ':' makes the root 2 long, or 3 when a separator follows, so
				// "C:x" has the root "C:".
				if (path[1] == VolumeSeparatorChar) {
					index = 2; // minimum case of Win/standard
					if (length >= 3) {
						if (FilePath.IsDirectorySeparator(path[2])) {
							index++;
						}
					}
				}
			}

			return index;
		}

		/// <summary>
		/// スラッシュの判定．
		/// </summary>
		internal static bool IsDirectorySeparator(char c)
		{
			return c == DirectorySeparatorChar || c == AltDirectorySeparatorChar;
		}

		/// <summary>
		/// サフィックスを取り出す．ドットは含まれない．
		/// </summary>
		/// <param name="path">設定するパス．</param>
		/// <returns>サフィックス部分の文字列．</returns>
		public static string GetSuffix(string path)
		{
			// Every leading dot is trimmed, so "x.tar.gz" gives "gz".
			string extension = GetExtension(path);
			return extension.TrimStart('.');
		}

		/// <summary>
		/// サフィックスを取り出す．ドットは含まれる．
		/// </summary>
		/// <param name="path">設定するパス．</param>
		/// <returns>サフィックス部分の文字列．</returns>
		public static string GetExtension(string path)
		{
			if (path == null) {
				return null;
			}
			CheckPath(path);
			int length = path.Length;
			int index = length;

			// 最終セパレータ以降にある最後のドットまで
			while((index = index - 1) >= 0) {
				// The first dot met from the end wins unless a separator comes first. "file.txt"
				// gives ".txt", while "a.b/c" and the trailing-dot case "name." both give an empty
				// string.
				char c = path[index];
				if (c == '.') {
					if (index != length - 1) {
						return path.Substring(index, length - index);
					}
					else {
						return string.Empty;
					}
				}
				else if (c == DirectorySeparatorChar || c == AltDirectorySeparatorChar || c == VolumeSeparatorChar) {
					break;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// パスのサフィックスを付け替える．
		/// </summary>
		/// <param name="path">設定するパス．</param>
		/// <param name="suffix">サフィックス．引数をそのまま使う．</param>
		/// <returns>サフィックスの付け替えを行ったパス．</returns>
		public static string ChangeExtension(string path, string suffix)
		{
			if (path == null) {
				return null;
			}
			CheckPath(path);
			string result = path;
			int index = path.Length;
			// 最終セパレータ以降にある最後のドットを探す．
			while((index = index - 1) >= 0) {
				char c = path[index];
				// Cuts at the last dot of the final segment, and without one the result stays the
				// whole path. "a/b.txt" with "md" gives "a/b.md", and with a null suffix gives
				// "a/b".
				if (c == '.') {
					result = path.Substring(0, index);
					break;
				}
				else if (c == DirectorySeparatorChar || c == AltDirectorySeparatorChar || c == VolumeSeparatorChar) {
					break;
				}
			}
			// add suffix
			if (suffix == null || path.Length == 0) {
				return result;
			}
			// If 'suffix' does not bigin '.'．
			if (suffix.Length == 0 || suffix[0] != '.') {
				// An empty suffix still gets the dot, so "a.txt" with "" gives "a.".
				result += ".";
			}
			return result + suffix;
		}

		/// <summary>
		/// サフィックス付きか調べる．
		/// </summary>
		/// <param name="path">設定するパス．</param>
		/// <returns>付いていれば true ．</returns>
		public static bool HasExtension(string path)
		{
			if (path != null) {
				CheckPath(path);
				int index = path.Length;
				while((index = index - 1) >= 0) {
					char c = path[index];
					if (c == '.') {
						// A dot in the last position does not count, so "name." reports false.
						return !(index == path.Length - 1);
					}
					else if (c == DirectorySeparatorChar || c == AltDirectorySeparatorChar || c == VolumeSeparatorChar) {
						break;
					}
				}
			}
			return false;
		}

		//=======================================================
		#region implementation for obsolete .NET v1.x
		//=======================================================

		/// <summary>
		/// 2つの文字列を結合して1つのパス文字列を生成する．
		/// </summary>
		/// <param name="path1">結合する文字列の1つ目．</param>
		/// <param name="path2">結合する文字列の2つ目．</param>
		/// <returns>結合したパス．</returns>
		public static string Combine(string path1, string path2)
		{
			if (!string.IsNullOrEmpty(path1)) {
				if (!string.IsNullOrEmpty(path2)) {
					// Backslashes are converted only when both parts are non-empty; if either part
					// is null or empty, the other is returned exactly as given.
					path1 = FilePath.ToSlash(path1);
					path2 = FilePath.ToSlash(path2);
					// Unix path と前提した特化実装にしている．
					if (path1[path1.Length - 1] == '/') {
						// 2重に後ろの'/'を削除する．
						if (path2[0] == '/') {
							// Exactly one slash is kept where the parts meet: "a/" + "/b", "a" +
							// "b", "a/" + "b" and "a" + "/b" all give "a/b". Only one slash is
							// removed, so "a//" + "/b" gives "a//b".
							return (path1.Substring(0, path1.Length - 1) + path2);
						}
					}
					else if (path2[0] != '/') {
						// 前の文字列の後ろに'/'が無く後ろの文字列の前に'/'が無い場合
						return path1 + "/" + path2;
					}
					// 前の文字列の後ろに'/'が無く，後ろの文字列の前に'/'があるか，
					// 前の文字列の後ろに'/'があり，後ろの文字列の前に'/'が無い，
					return path1 + path2;
				}
				return path1;
			}
			return path2;
		}

		/// <summary>
		/// 3つの文字列を結合して1つのパス文字列を生成する．
		/// </summary>
		/// <param name="path1">結合する文字列の1つ目．</param>
		/// <param name="path2">結合する文字列の2つ目．</param>
		/// <param name="path3">結合する文字列の3つ目。</param>
		/// <returns>結合したパス．</returns>
		public static string Combine(string path1, string path2, string path3)
		{
			return FilePath.Combine(FilePath.Combine(path1, path2), path3);
		}

		/// <summary>
		/// 複数の文字列を結合して1つのパス文字列を生成する．
		/// </summary>
		/// <param name="paths">結合する文字列の配列．</param>
		/// <returns>結合したパス．</returns>
		public static string Combine(params string[] paths)
		{
			// Folds left through the two-part Combine, so null or empty entries drop out; an empty
			// array gives an empty string.
			if (paths.Length > 0) {
				string result = paths[0];
				for (int index = 1; index < paths.Length; index++) {
					result = FilePath.Combine(result, paths[index]);
				}
				return result;
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// バックスラッシュをスラッシュに置き換える．
		/// </summary>
		public static string ToSlash(string path)
		{
			if (!string.IsNullOrEmpty(path)) {
				return path.Replace(AltDirectorySeparatorChar, DirectorySeparatorChar);
			}
			else {
				return path;
			}
		}

		#endregion

		/// <summary>
		/// パスのチェックを行う．
		/// </summary>
		static internal void CheckPath(string path)
		{
		}

		/// <summary>
		/// ディレクトリ区切り文字．
		/// </summary>
		public static char[] GetDirectorySeparatorChars()
		{
			return new char[] { '\0' };
		}

		/// <summary>
		/// ハードウェア区切り文字．
		/// </summary>
		public static char[] GetVolumeSeparatorChars()
		{
			char[] separators = new char[2];
			separators[1] = DirectorySeparatorChar;
			return separators;
		}
	}
}
