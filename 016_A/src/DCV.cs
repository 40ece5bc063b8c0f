namespace A
{
    /// <summary>
    /// Sequential enum starting at 0; the values follow declaration order.
    /// </summary>
    internal enum DCV
    {
        I,
        Z,
        DL,
        LL
    }
}
