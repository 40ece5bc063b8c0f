/*
 * Declares one read-write string I; MJP declares a read-only string with the same name.
 */
namespace A {
    public interface KXP {
        string I {
            get; set;
        }
    }
}
