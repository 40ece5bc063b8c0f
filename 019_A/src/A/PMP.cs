/*
 * Cloneable DMP item with a read-write string KO; GRP lists these.
 */
namespace A
{
    public interface PMP : DMP, System.ICloneable, XJP, IKQ {
        string KO {
            get; set;
        }
    }
}
