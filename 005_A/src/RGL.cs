namespace A {



    /// <summary>
    /// Converts an object to IDisposable using as, so callers get null when it is not disposable.
    /// </summary>
    static class RGL {

        internal static System.IDisposable I(object value) {

            return (value as System.IDisposable);
        }
    }
}
