namespace A {
    /// <summary>
    /// Direct cast to EWO; a non-null object of another type throws.
    /// </summary>
    internal sealed class QSO {
        internal static EWO I(object I)
        {
            return (EWO)I;
        }
    }
}
