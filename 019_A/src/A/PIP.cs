/*
 * Extends CXP, XJP and FXP with a read-only string VW; OIP.Z returns these items.
 */
using ZALRELIN.Device;
namespace A
{
    public interface PIP : CXP, IKQ, XJP, WRN, FXP {
        string VW {
            get;
        }
    }
}
