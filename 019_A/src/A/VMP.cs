/*
 * Extends LMP with a read-write string KO and int FO; OMP and TRP build on this interface.
 */
using System;
namespace A
{
    public interface VMP : LMP, DMP, System.ICloneable, XJP, IKQ {
        string KO {
            get; set;
        }
        int FO {
            get; set;
        }
    }
}
