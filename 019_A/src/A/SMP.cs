/*
 * Extends LMP with eight read-write strings: LP, WP, BP, VP, UO, OP, PP and SP. The other listed
 * bases already come through LMP.
 */
using System;
namespace A
{
    public interface SMP : LMP, DMP, ICloneable, XJP, IKQ {
        string LP {
            get; set;
        }
        string WP {
            get; set;
        }
        string BP {
            get; set;
        }
        string VP {
            get; set;
        }
        string UO {
            get; set;
        }
        string OP {
            get; set;
        }
        string PP {
            get; set;
        }
        string SP {
            get; set;
        }
    }
}
