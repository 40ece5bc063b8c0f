namespace A {
    using l;
    using f;



    static class LYL {

        /// <summary>
        /// A process-wide slot; there is no locking around reads and writes.
        /// </summary>
        internal static CRL I;
    }
}
