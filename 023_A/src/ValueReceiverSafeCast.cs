/*
 * Tries to view an object as IValueReceiver with "as"; it gives null otherwise.
 */
namespace A
{
    internal sealed class ValueReceiverSafeCast
    {
        internal static IValueReceiver From(object value)
        {
            return value as IValueReceiver;
        }
    }
}
