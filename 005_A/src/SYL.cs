namespace A {
    using l;
    using f;



    static class SYL {

        /// <summary>
        /// A null array throws; an empty array returns zero.
        /// </summary>
        internal static nuint I(ATL.MTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
