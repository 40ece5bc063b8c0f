namespace A {
    /// <summary>
    /// There is only one member, so every default(HAP) is I.
    /// </summary>
    public enum HAP {
        I
    }
}
