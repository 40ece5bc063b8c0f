/*
 * Declares read-write values over CIN, HIN and FIN: the ints MN and JN, the strings AN, TN and HN,
 * and the bools ZN and GN.
 */
namespace A
{
    public interface STP : CIN, HIN, FIN {
        int MN {
            get; set;
        }
        int JN {
            get; set;
        }
        string AN {
            get; set;
        }
        string TN {
            get; set;
        }
        string HN {
            get; set;
        }
        bool ZN {
            get; set;
        }
        bool GN {
            get; set;
        }
    }
}
