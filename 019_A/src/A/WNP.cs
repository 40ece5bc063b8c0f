/*
 * Declares the read-write strings LI, WI and QI and a read-write int BI.
 */
namespace A
{
    public interface WNP {
        string LI {
            get; set;
        }
        string WI {
            get; set;
        }
        string QI {
            get; set;
        }
        int BI {
            get; set;
        }
    }
}
