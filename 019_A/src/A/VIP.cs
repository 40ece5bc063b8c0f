/*
 * Declares four read-only strings, a long IL, and BU, an OIP collection whose Z returns PIP items.
 */
namespace A {
    public interface VIP : IKQ, XJP {
        string OL {
            get;
        }
        string PL {
            get;
        }
        string SL {
            get;
        }
        string XL {
            get;
        }
        long IL {
            get;
        }
        OIP BU {
            get;
        }
    }
}
