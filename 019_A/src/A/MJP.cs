/*
 * Declares a single read-only string I.
 */
namespace A {
    public interface MJP {
        string I {
            get;
        }
    }
}
