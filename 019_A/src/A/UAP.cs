/*
 * Declares a message-shaped record: the strings CM, UM, DJ and BJ, an LTP kind LJ, a DateTime WJ,
 * a VTP state QJ, two bools, and a read-only int VJ. LTP's Unknown is -1, so an LJ of zero reads
 * as SMS, while VTP's zero is None.
 */
using System;
namespace A {
    public interface UAP : IKQ, XJP, WRN {
        string CM {
            get; set;
        }
        string UM {
            get; set;
        }
        string DJ {
            get; set;
        }
        LTP LJ {
            get; set;
        }
        DateTime WJ {
            get; set;
        }
        VTP QJ {
            get; set;
        }
        string BJ {
            get; set;
        }
        int VJ {
            get;
        }
        bool OJ {
            get; set;
        }
        bool PJ {
            get; set;
        }
    }
}
