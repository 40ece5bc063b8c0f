/*
 * Base for the cloneable DMP items, adding a read-write string IB; NMP, SMP, OMP, VMP and WMP
 * extend it.
 */
using System;
namespace A
{
    public interface LMP : DMP, System.ICloneable, XJP, IKQ {
        string IB {
            get; set;
        }
    }
}
