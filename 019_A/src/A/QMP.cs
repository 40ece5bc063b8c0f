/*
 * Cloneable DMP item with a settable int EO and a read-only string IB; JRP lists these.
 */
namespace A
{
    public interface QMP : DMP, System.ICloneable, XJP, IKQ {
        int EO {
            get; set;
        }
        string IB {
            get;
        }
    }
}
