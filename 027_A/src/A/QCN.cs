namespace A
{
    /// <summary>The value ByteSocket packs once its arguments run out: zero.</summary>
    internal static class QCN
    {
        internal static readonly object I = 0;
    }
}
