/*
 * Groups two collections: FQ, an IIP of XIP items, and KQ, an RIP of JIP records.
 */
namespace A
{
    public interface SIP : CIN, HIN, FIN {
        IIP FQ {
            get;
        }
        RIP KQ {
            get;
        }
    }
}
