namespace A
{
    internal sealed class SQW
    {
        internal static ZALRELIN.Device.SyncItemCompletedHandler I(object I)
        {
            return I as ZALRELIN.Device.SyncItemCompletedHandler;
        }
    }
}
