/*
 * Declares an ITP RM and MM, which returns XJN after a SyncCompletedHandler and an object.
 */
using ZALRELIN.Device;
namespace A {
    public interface XTP {
        ITP RM {
            get;
        }
        XJN MM(ZALRELIN.Device.SyncCompletedHandler I, object Z);
    }
}
