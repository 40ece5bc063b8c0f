/*
 * Declares three read-write strings MV, JV and DW; MV and JV match QRP's names, but this interface
 * does not extend QRP.
 */
namespace A {
    public interface NIP : IKQ, XJP {
        string MV {
            get; set;
        }
        string JV {
            get; set;
        }
        string DW {
            get; set;
        }
    }
}
