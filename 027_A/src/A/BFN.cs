using System;
using System.Threading;

namespace A
{
    /// <summary>Casts a combined delegate back to the thread exception handler type.</summary>
    internal static class BFN
    {
        internal static ThreadExceptionEventHandler I(Delegate value) { return (ThreadExceptionEventHandler)value; }
    }
}
