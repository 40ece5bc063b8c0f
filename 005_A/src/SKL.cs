namespace A {



    /// <summary>
    /// Returns the QZL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class SKL {

        internal static nuint I(QZL[] items) {

            return ((uint)(items.Length));
        }
    }
}
