/*
 * OCX implements the DDN path operations for local platform paths, mostly by passing calls on to
 * System.IO.Path, PathUtility and KEN. Separators and invalid characters come from System.IO.Path,
 * so they follow the running platform. A shared instance is kept in g.
 */
using System;
using IO = System.IO;

namespace A
{
    public sealed class OCX : DDN
    {
        public OCX() { }

        /// <summary>
        /// The shared instance used where one OCX is enough.
        /// </summary>
        internal static readonly OCX g = new OCX();

        #region IPath 成员

        /// <summary>
        /// Joins go to PathUtility.Combine and KEN.I rather than to System.IO.Path.Combine.
        /// </summary>
        public String I(String path1, String path2) { return PathUtility.Combine(path1, path2); }
        public String I(String path1, String path2, String path3) { return KEN.I(path1, path2, path3); }
        public String I(params String[] paths) { return KEN.I(paths); }

        /// <summary>
        /// On Windows, for "C:\a\b.txt": Z gives C:\a, DL gives b.txt, LL gives b and WL gives
        /// .txt.
        /// </summary>
        public String Z(String path) { return System.IO.Path.GetDirectoryName(path); }
        public String DL(String path) { return System.IO.Path.GetFileName(path); }
        public String LL(String path) { return System.IO.Path.GetFileNameWithoutExtension(path); }
        public String WL(String path) { return System.IO.Path.GetExtension(path); }

        //以前面的路径为根目录确定该路径下的子目录或文件名
        public String QL(String root, String path)
        {
            // Returns the part after root plus one separator, matching case-insensitively; an
            // empty root or path, or a path not under root, is returned unchanged.
            if (!String.IsNullOrEmpty(root)
                && !String.IsNullOrEmpty(path)
                && path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                // Root must not end in a separator. For example, with root C:\a the path C:\a\b\c
                // gives b\c, while C:\a, C:\a\ and C:\abc all give empty.
                if (path.Length > root.Length + 1)
                {
                    Char separator = path[root.Length];
                    // Both the platform separator and the alternate separator are accepted after
                    // the root.
                    if (separator == TL || separator == AL)
                        return path.Substring(root.Length + 1);
                }

                return String.Empty;
            }

            return path;
        }

        /// <summary>
        /// BL is true when the path has an extension, and VL replaces the extension through
        /// Path.ChangeExtension.
        /// </summary>
        public Boolean BL(String path) { return System.IO.Path.HasExtension(path); }

        public String VL(String path, String extension) { return System.IO.Path.ChangeExtension(path, extension); }

        //返回路径是否为绝对路径
        public Boolean OL(String path) { return System.IO.Path.IsPathRooted(path); }

        /// <summary>
        /// Comparison and separator trimming are done by KEN.
        /// </summary>
        public Boolean PL(String path1, String path2) { return KEN.I(path1, path2); }

        public String SL(String path, Char separator) { return KEN.I(path, separator); }
        public String XL(String path, Char separator) { return KEN.Z(path, separator); }

        //无效的文件名字符
        public Char[] NL() { return System.IO.Path.GetInvalidFileNameChars(); }

        //无效的路径字符
        public Char[] IL() { return System.IO.Path.GetInvalidPathChars(); }

        //Pather字符
        public Char JL { get { return System.IO.Path.PathSeparator; } }
        //非系统目录分割字符
        public Char AL { get { return System.IO.Path.AltDirectorySeparatorChar; } }
        //目录分割字符
        public Char TL { get { return System.IO.Path.DirectorySeparatorChar; } }
        //卷名字符
        public Char HL { get { return System.IO.Path.VolumeSeparatorChar; } }

        #endregion IPath 成员
    }
}
