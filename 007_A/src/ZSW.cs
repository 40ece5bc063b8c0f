using System;
using ZALRELIN.Device.BlackBerry;

namespace A
{
    /// <summary>
    /// A picture file as a BlackBerry backup lists it: its id, name, local path, creation time,
    /// length and kind (YSW is one).
    /// </summary>
    public interface ZSW
    {
        int I { get; }
        string Z { get; }
        string DL { get; }
        DateTime WL { get; }
        long LL { get; }
        PhotoType QL { get; }
    }
}
