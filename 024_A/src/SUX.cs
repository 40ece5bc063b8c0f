using System;

namespace A
{
    /// <summary>
    /// Access to a mapped view (MapViewOfFile dwDesiredAccess): Z read, DL write, WL all access.
    /// </summary>
    [Flags]
    public enum SUX
    {
        DL = 0x0002,
        Z = 0x0004,
        WL = 0x000F001F,
    }
}
