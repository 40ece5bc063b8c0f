namespace A {
    /// <summary>
    /// Soft cast to UCV: a mismatched type yields null rather than an exception.
    /// </summary>
    internal sealed class RPO {
        internal static UCV I(object I)
        {
            return I as UCV;
        }
    }
}
