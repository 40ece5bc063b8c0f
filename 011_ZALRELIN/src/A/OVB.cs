using System;

namespace A
{
    /// <summary>The type whose member names the device helper gives for a number: the problem code NQB.VQB.</summary>
    internal static class OVB
    {
        internal static RuntimeTypeHandle I()
        {
            return typeof(NQB.VQB).TypeHandle;
        }
    }
}
