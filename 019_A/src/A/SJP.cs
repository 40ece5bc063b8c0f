namespace A {
    /// <summary>
    /// Values start at 1, so default(SJP), which is 0, matches no member.
    /// </summary>
    public enum SJP {
        I = 1,
        Z = 2,
        DL = 3,
        LL = 4
    }
}
