/*
 * Declares a read-only record of three longs, a QNP storage kind LL, a string WL, an ATP QL and a
 * bool BL; MTP exposes three such records.
 */
namespace A
{
    public interface JTP {
        long I {
            get;
        }
        long Z {
            get;
        }
        long DL {
            get;
        }
        QNP LL {
            get;
        }
        string WL {
            get;
        }
        ATP QL {
            get;
        }
        bool BL {
            get;
        }
    }
}
