/*
 * Declares one read-only HOB, OH, the same type OXP.PH returns.
 */
namespace A {
    public interface SXP {
        HOB OH {
            get;
        }
    }
}
