/*
 * Declares a string array JW, a JXP AW, and an NNP flag set TW.
 */
using ZALRELIN.Device;
namespace A
{
    public interface XNP {
        string[] JW {
            get;
        }
        JXP AW {
            get;
        }
        NNP TW {
            get;
        }
    }
}
