namespace A {



    /// <summary>
    /// Public enum of three members, valued zero, one and two by default.
    /// </summary>
    public enum JML {

        I,

        Z,

        DL,
    }
}
