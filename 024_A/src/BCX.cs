/*
 * BCX is a directory entry that builds child directories (BCX) and files (VCX) from a relative
 * name under its path Z, and moves itself to another directory.
 */
using System;
using System.IO;

namespace A
{
    public class BCX : YCX, AUX, NUX, FUX, RUX, MUX, JUX, UUX, XUX, YUX, KUX
    {
        public BCX(DirectoryInfo directory) : base(directory) { }
        public BCX(string path) : base(path) { }

        //INonPortableDirectoryRoot 成员

        public AUX UL(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(CDN.I(364));
            // Alternate separators in name become the platform separator before combining, so on
            // Windows the name "a/b" under Z gives Z\a\b.
            return new BCX(Path.Combine(Z, name.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }

        public GUX DW(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(CDN.I(391));
            return new VCX(Path.Combine(Z, name.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
        }

        public void FL(AUX target)
        {
            // DirectoryInfo.MoveTo is used only when VL is false on both this and target;
            // otherwise an InvalidOperationException carries the target path.
            if (!VL && !target.VL)
                this.I.MoveTo(target.Z);
            else
                throw new InvalidOperationException(string.Format(CDN.I(408), target.Z));
        }
    }
}
