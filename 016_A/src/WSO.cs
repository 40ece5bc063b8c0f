namespace A {
    /// <summary>
    /// Direct cast to GWO; a non-null object of another type throws.
    /// </summary>
    internal sealed class WSO {
        internal static GWO I(object I)
        {
            return (GWO)I;
        }
    }
}
