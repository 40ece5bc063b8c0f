namespace A {
    /// <summary>
    /// Direct cast to BQO; a non-null object of another type throws.
    /// </summary>
    internal sealed class SSO {
        internal static BQO I(object I)
        {
            return (BQO)I;
        }
    }
}
