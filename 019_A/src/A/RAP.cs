/*
 * Combines ANP, JJP and JNP and adds IG, a JAP of NAP items; MAP collects these.
 */
using ZALRELIN.Device;
namespace A {
    public interface RAP : ANP, JJP, JNP, RJP, IKQ, WRN {
        JAP IG { get; }
    }
}
