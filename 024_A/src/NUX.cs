using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A directory: UL names a child directory, DW a child file, QW lists the children that the
    /// filter lets through.
    /// </summary>
    public interface NUX : UUX, XUX
    {
        NUX UL(string name);
        TUX DW(string name);
        ICollection<UUX> QW(IUX filter);
    }
}
