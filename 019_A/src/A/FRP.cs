/*
 * Declares an item with strings IB and HP, an int ZP, and a read-only array TP of RRP records; XRP
 * holds these items.
 */
namespace A {
    public interface FRP : IKQ, XJP, QRP, WRN {
        string IB {
            get; set;
        }
        string HP {
            get; set;
        }
        int ZP {
            get; set;
        }
        RRP[] TP {
            get;
        }
    }
}
