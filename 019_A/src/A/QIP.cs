/*
 * Declares one read-only BIP, FL.
 */
namespace A {
    public interface QIP {
        BIP FL {
            get;
        }
    }
}
