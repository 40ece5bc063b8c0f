using System;

namespace A
{
    /// <summary>
    /// A stream that reads into (SL) and writes from (XL) unmanaged memory; both give the number of
    /// bytes moved.
    /// </summary>
    public interface PTW
    {
        int SL(IntPtr buffer, int count);
        int XL(IntPtr buffer, int count);
    }
}
