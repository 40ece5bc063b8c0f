/*
 * Declares a single read-only long NL; SAP extends this interface.
 */
namespace A {
    public interface IJP {
        long NL { get; }
    }
}
