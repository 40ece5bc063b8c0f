namespace A {
    /// <summary>
    /// Two values: 0 and 1.
    /// </summary>
    internal enum VWO {
        I, Z
    }
}
