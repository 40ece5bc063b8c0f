/*
 * Extends LMP with seven read-write strings: IP, NP, RP, DW, MP, JP and AP. DMP, ICloneable, XJP
 * and IKQ are already inherited through LMP.
 */
using System;
namespace A
{
    public interface NMP : LMP, DMP, System.ICloneable, XJP, IKQ {
        string IP {
            get; set;
        }
        string NP {
            get; set;
        }
        string RP {
            get; set;
        }
        string DW {
            get; set;
        }
        string MP {
            get; set;
        }
        string JP {
            get; set;
        }
        string AP {
            get; set;
        }
    }
}
