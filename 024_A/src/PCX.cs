/*
 * PCX implements the DDN path operations for '/'-separated paths through NKN and FilePath, with
 * '/' as both the directory and alternate separator. Whether a path is rooted is still decided by
 * System.IO.Path for the running platform. A shared instance is kept in h.
 */
using System;

namespace A
{
    public sealed class PCX : DDN
    {
        public PCX() { }

        /// <summary>
        /// The shared instance used where one PCX is enough.
        /// </summary>
        public static readonly PCX h = new PCX();

        #region IPath 成员

        /// <summary>
        /// Joins and name parts all come from NKN, not System.IO.Path.
        /// </summary>
        public String I(String path1, String path2) { return NKN.Z(path1, path2); }

        public String I(String path1, String path2, String path3) { return NKN.BL(path1, path2, path3); }
        public String I(params String[] paths) { return NKN.I(paths); }

        public String Z(String path) { return NKN.DL(path); }
        public String DL(String path) { return NKN.I(path); }
        public String LL(String path) { return NKN.Z(path); }
        public String WL(String path) { return NKN.QL(path); }

        //以前面的路径为根目录确定该路径下的子目录或文件名
        public String QL(String root, String path)
        {
            // Same rule as OCX.QL but case-insensitive on '/' paths; for example root a/b and path
            // A/B/c give c, and path a/bc gives empty.
            if (!String.IsNullOrEmpty(root)
                && !String.IsNullOrEmpty(path)
                && path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                if (path.Length > root.Length + 1)
                {
                    Char separator = path[root.Length];
                    // Only '/' is accepted after the root, so a backslash there gives empty.
                    if (separator == '/')
                        return path.Substring(root.Length + 1);
                }

                return String.Empty;
            }

            return path;
        }

        /// <summary>
        /// The extension check goes to FilePath, and the extension change to NKN.
        /// </summary>
        public Boolean BL(String path) { return FilePath.HasExtension(path); }

        public String VL(String path, String extension) { return NKN.I(path, extension); }

        //返回路径是否为绝对路径
        public Boolean OL(String path) { return System.IO.Path.IsPathRooted(path); }

        /// <summary>
        /// PL, SL and XL use the same KEN helpers as OCX.
        /// </summary>
        public Boolean PL(String path1, String path2) { return KEN.I(path1, path2); }

        public String SL(String path, Char separator) { return KEN.I(path, separator); }
        public String XL(String path, Char separator) { return KEN.Z(path, separator); }

        //无效的文件名字符（C#不能以数组引用常量）
        public Char[] NL() { return NKN.Z(); }

        //无效的路径字符（C#不能以数组引用常量）
        public Char[] IL() { return NKN.I(); }

        //Pather字符
        public Char JL { get { return FilePath.PathSeparatorChar; } }
        //非系统目录分割字符
        public Char AL { get { return '/'; } }
        //目录分割字符
        public Char TL { get { return '/'; } }
        //卷名字符
        public Char HL { get { return FilePath.VolumeSeparatorChar; } }

        #endregion IPath 成员
    }
}
