/*
 * Declares a read-only string DW and a library MediaCategoryType XX; RNP collects these.
 */
using ZALRELIN.Device;
namespace A {
    public interface MNP : XJP {
        string DW {
            get;
        }
        MediaCategoryType XX {
            get;
        }
    }
}
