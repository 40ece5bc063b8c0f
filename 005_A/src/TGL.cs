namespace A {



    static class TGL {

        /// <summary>
        /// A null array throws NullReferenceException rather than returning zero.
        /// </summary>
        internal static nuint I(YLM[] items) {

            return ((uint)(items.Length));
        }
    }
}
