namespace A
{
    /// <summary>The empty reference RegisterCtl clears its caches with.</summary>
    internal static class PQX
    {
        internal static readonly object I = null;
    }
}
