/*
 * Combines ANP and JNP and adds IG, a WAP of DAP items; QAP collects these.
 */
namespace A {
    public interface LAP : ANP, JNP, RJP, IKQ, WRN {
        WAP IG { get; }
    }
}
