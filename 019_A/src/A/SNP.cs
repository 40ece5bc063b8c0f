/*
 * Joins ONP, VNP and XNP with KS, an INP of IXVONO items, and FS, an RNP of MNP items. It adds CS
 * and US, two lookups that take a MediaCategoryType.
 */
using ZALRELIN.Device;
namespace A
{
    public interface SNP : DRN, ONP, VNP, XNP, CIN, HIN, FIN {
        INP KS {
            get;
        }
        RNP FS {
            get;
        }
        string[] CS(MediaCategoryType I);
        JXP US(MediaType I, MediaCategoryType Z);
    }
}
