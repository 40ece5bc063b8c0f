using System;

namespace A
{
    /// <summary>
    /// The native wait handle under the name the task framework calls; NativeWaitHandle is its
    /// readable copy and does the work. I() = Wait, Z() = Delay.
    /// </summary>
    public class SYN : NativeWaitHandle
    {
        public SYN(IntPtr handle)
            : base(handle)
        {
        }

        public bool I() { return Wait(); }

        public bool Z() { return Delay(); }
    }
}
