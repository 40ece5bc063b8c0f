/*
 * Declares read-write strings MV and JV; FRP, MIP, JIP and RRP extend this interface.
 */
namespace A
{
    public interface QRP {
        string MV {
            get; set;
        }
        string JV {
            get; set;
        }
    }
}
