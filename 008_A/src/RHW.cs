namespace A
{
    internal sealed class RHW
    {
        internal static PTW I = null;
    }
}
