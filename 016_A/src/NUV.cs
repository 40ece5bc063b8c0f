/*
 * Contract: UC takes a SyncCompletedHandler and returns an XJN, and RM exposes an MUV.
 */
namespace A
{
    internal interface NUV
    {
        XJN UC(ZALRELIN.Device.SyncCompletedHandler I);
        MUV RM
        {
            get;
        }

    }
}
