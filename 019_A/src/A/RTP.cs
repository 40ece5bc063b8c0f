/*
 * Extends ITP with two read-only longs, DL and LL.
 */
namespace A
{
    public interface RTP : ITP {
        long DL {
            get;
        }
        long LL {
            get;
        }
    }
}
