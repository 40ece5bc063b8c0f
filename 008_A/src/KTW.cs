namespace A
{
    internal sealed class KTW
    {
        internal static System.Threading.Timer I = null;
    }
}
