namespace A {



    /// <summary>
    /// Returns the runtime type handle of ZTL, taken from typeof(ZTL).TypeHandle.
    /// </summary>
    static class UYL {

        internal static System.RuntimeTypeHandle I() {

            return typeof(ZTL).TypeHandle;
        }
    }
}
