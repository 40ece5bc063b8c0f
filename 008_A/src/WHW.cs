namespace A
{
    internal sealed class WHW
    {
        internal static QTW I = null;
    }
}
