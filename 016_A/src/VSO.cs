namespace A {
    /// <summary>
    /// Direct cast to DQO; a non-null object of another type throws.
    /// </summary>
    internal sealed class VSO {
        internal static DQO I(object I)
        {
            return (DQO)I;
        }
    }
}
