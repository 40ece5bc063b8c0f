using System;

namespace A
{
    /// <summary>
    /// Which children a directory listing returns: I directories, Z files, LL (All) both. WL is the
    /// mask of the file kinds.
    /// </summary>
    [Flags]
    public enum IUX
    {
        I = 1,
        Z = 2,
        LL = I | Z,
        WL = Z,
        All = LL,
    }
}
