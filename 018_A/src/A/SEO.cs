using System;

namespace A
{
    /// <summary>
    /// Arguments of the XEO event delegate. No file shows or reads its members.
    /// </summary>
    public class SEO : EventArgs
    {
    }
}
