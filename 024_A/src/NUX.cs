using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A directory: UL names a child directory, DW a child file, QW lists the children that the
    /// filter lets through; WW finds the file or directory at a relative path (null when neither
    /// exists).
    /// </summary>
    public interface NUX : UUX, XUX
    {
        NUX UL(string name);
        TUX DW(string name);
        ICollection<UUX> QW(IUX filter);
        UUX WW(string relativePath);
    }
}
