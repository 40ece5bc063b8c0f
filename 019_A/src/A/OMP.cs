/*
 * Extends VMP with a read-write string CO; LMP and the other listed bases already come through
 * VMP.
 */
using System;
namespace A
{
    public interface OMP : VMP, LMP, DMP, ICloneable, XJP, IKQ
    {
        string CO {
            get; set;
        }
    }
}
