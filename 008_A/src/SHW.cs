namespace A
{
    internal sealed class SHW
    {
        internal static System.IO.Stream I = null;
    }
}
