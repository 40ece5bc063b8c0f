/*
 * Declares WL, which takes an HAP, a SyncCompletedHandler and an object; HAP has only the member
 * I.
 */
namespace A
{
    public interface TAP {
        XJN WL(HAP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL);
    }
}
