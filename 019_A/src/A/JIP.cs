/*
 * Extends MIP with two child collections: VB, a GIP of HIP items, and OB, a TIP of AIP items; RIP
 * collects these.
 */
namespace A {
    public interface JIP : MIP, WRN, IKQ, XJP, QRP {
        GIP VB { get; }
        TIP OB { get; }
    }
}
