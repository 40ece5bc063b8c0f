namespace A {
    /// <summary>
    /// Direct cast to UCV; unlike RPO, a mismatched type throws.
    /// </summary>
    internal sealed class VPO {
        internal static UCV I(object I)
        {
            return (UCV)I;
        }
    }
}
