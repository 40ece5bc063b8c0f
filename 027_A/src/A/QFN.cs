using System;

namespace A
{
    /// <summary>Casts a combined delegate back to the event handler type.</summary>
    internal static class QFN
    {
        internal static EventHandler I(Delegate value) { return (EventHandler)value; }
    }
}
