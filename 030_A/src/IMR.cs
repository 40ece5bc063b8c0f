using System;
using System.Runtime.InteropServices;

namespace A
{
    [YYN]
    public static class IMR
    {
        /// <summary>
        /// Returns a native pointer from the engine object, or zero when there is no unknown
        /// pointer or the cast to ZMR fails.
        /// </summary>
        [YYN]
        public static IntPtr I(NMR source)
        {
            IntPtr result = IntPtr.Zero;
            IntPtr iUnknownForObject = source.DL();
            if (BYR.I(iUnknownForObject, IntPtr.Zero))
            {
                // The pointer is held by one more reference while its runtime wrapper is read,
                // and let go after. The wrapper is released afterwards unless JEN.LL is set.
                Marshal.AddRef(iUnknownForObject);
                ZMR z = JYR.I(Marshal.GetObjectForIUnknown(iUnknownForObject));
                if (z != null)
                {
                    result = z.VL();
                }
                if (!JEN.LL && z != null)
                {
                    Marshal.ReleaseComObject(z);
                }
                Marshal.Release(iUnknownForObject);
            }
            return result;
        }
    }
}
