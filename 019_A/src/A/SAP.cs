/*
 * Extends IJP with a read-only string DW; PAP collects these.
 */
namespace A {
    public interface SAP : IJP {
        string DW {
            get;
        }
    }
}
