/*
 * Extends UXP with a read-only Size UN; NAP builds on this interface.
 */
using System.Drawing;
using ZALRELIN.Device;
namespace A
{
    public interface LNP : UXP, CXP, FXP, IKQ, WRN {
        Size UN {
            get;
        }
    }
}
