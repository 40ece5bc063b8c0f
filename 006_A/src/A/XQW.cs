namespace A
{
    internal sealed class XQW
    {
        internal static object I;
    }
}
