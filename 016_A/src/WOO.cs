namespace A {
    /// <summary>
    /// Direct cast to YCV; a non-null object of another type throws.
    /// </summary>
    internal sealed class WOO {
        internal static YCV I(object I)
        {
            return (YCV)I;
        }
    }
}
