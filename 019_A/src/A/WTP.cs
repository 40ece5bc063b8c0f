/*
 * Extends CXP and FXP with TJ, which returns a System.Drawing Image for a Size; QTP collects
 * these.
 */
using System.Drawing;
using ZALRELIN.Device;
namespace A {
    public interface WTP : CXP, IKQ, RJP, FXP, WRN {
        Image TJ(Size I);
    }
}
