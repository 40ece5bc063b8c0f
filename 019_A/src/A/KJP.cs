/*
 * Declares a checkable entry with a settable int KX, a settable IXVONO FX, and a read-only object
 * EX.
 */
namespace A
{
    public interface KJP : RJP, IKQ, WRN {
        object EX { get; }
        int KX {
            get; set;
        }
        bool Checked {
            get; set;
        }
        IXVONO FX {
            get; set;
        }
    }
}
