/*
 * Generic list base for DMP items, adding a parameterless Z, a UQ taking an int, and
 * RejectChanges; GRP, JRP and TRP specialize it.
 */
using System.Collections.Generic;
namespace A
{
    public interface MRP<I> : IList<I> where I : DMP {
        I Z();
        I UQ(int p0);
        void RejectChanges();
    }
}
