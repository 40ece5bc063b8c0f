using System;

namespace A
{
    /// <summary>
    /// Arguments of the HEO event delegate. No file shows or reads its members.
    /// </summary>
    public class TEO : EventArgs
    {
    }
}
