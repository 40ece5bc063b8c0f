/*
 * Declares a titled container with an HNP Category, a BNP GL, and FL, which returns XJN for a GDN,
 * a Size and a completion handler.
 */
using System.Drawing;
namespace A
{
    public interface JNP {
        string Title {
            get; set;
        }
        HNP Category {
            get;
        }
        BNP GL {
            get;
        }
        XJN FL(GDN I, Size Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL);
    }
}
