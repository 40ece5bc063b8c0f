using System;

namespace A
{
    /// <summary>
    /// What a connection holds back while a task expects the device to drop and come back (set
    /// with LUQ.XW, released with LUQ.NW).
    /// </summary>
    [Flags]
    public enum JUQ
    {
        none = 0,
        all = ~0,
    }
}
