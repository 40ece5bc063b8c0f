/*
 * Extends LMP with a read-write DateTime KO, a name that VMP and PMP use for a string.
 */
using System;
namespace A
{
    public interface WMP : LMP, DMP, System.ICloneable, XJP, IKQ {
        DateTime KO {
            get; set;
        }
    }
}
