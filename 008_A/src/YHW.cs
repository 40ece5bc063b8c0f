namespace A
{
    internal sealed class YHW
    {
        internal static System.IO.MemoryStream I = null;
    }
}
