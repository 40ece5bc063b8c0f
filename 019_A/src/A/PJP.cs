/*
 * Declares three calls that return XJN. SW is marked Obsolete, so callers are warned at build
 * time, and it lacks the SJP mode that XW and NW take.
 */
using ZALRELIN.Device;
namespace A
{
    public interface PJP {
        [System.Obsolete]
        XJN SW(ZALRELIN.Device.SyncCompletedHandler I, object Z);
        /// <summary>
        /// SJP's lowest member is I = 1, so default(SJP), which is 0, matches no named mode.
        /// </summary>
        XJN XW(SJP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL);
        XJN NW(SJP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL);
    }
}
