/*
 * Declares a settable string TL and two read-only DateTimes, QW and BW, with the same names and
 * types that FXP uses.
 */
using System;
namespace A
{
    public interface PXP {
        string TL {
            get; set;
        }
        DateTime QW {
            get;
        }
        DateTime BW {
            get;
        }

    }
}
