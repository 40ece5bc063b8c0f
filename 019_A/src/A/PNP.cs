/*
 * Declares one read-only HJP collection, LR; XAP extends this interface.
 */
namespace A {
    public interface PNP {
        HJP LR {
            get;
        }
    }
}
