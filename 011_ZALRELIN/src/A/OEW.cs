using System;

namespace A
{
    /// <summary>A CoreFoundation object: Z is its reference (a CFTypeRef).</summary>
    internal class OEW
    {
        protected OEW(IntPtr handle)
        {
            Z = handle;
        }

        public IntPtr Z { get; private set; }
    }
}
