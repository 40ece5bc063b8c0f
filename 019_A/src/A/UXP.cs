/*
 * Extends CXP and FXP with a read-only library MediaCategoryType DI; LNP and GJP.Media build on
 * this interface.
 */
using ZALRELIN.Device;
namespace A {
    public interface UXP : CXP, FXP, IKQ, WRN {
        MediaCategoryType DI {
            get;
        }
    }
}
