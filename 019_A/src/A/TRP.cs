/*
 * Narrows MRP to VMP items and adds two new Z overloads, one taking two strings and one an int and
 * a string. VMP extends DMP, so MRP's constraint holds.
 */
using System.Collections.Generic;
namespace A
{
    public interface TRP<I> : ARP<I>, MRP<I>, IList<I> where I : VMP {
        new I Z(string p0, string Z);
        new I Z(int p0, string Z);
    }
}
