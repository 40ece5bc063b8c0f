/*
 * Declares a disposable contract that takes a native handle through I(nint) and has three void and
 * two bool no-argument methods, plus an FRX lookup by string. Its properties are read-only apart
 * from PL, which can also be set. They hand out strings, ints, a Version and a bool, along with
 * UUV, PDO, FRX and EUV objects.
 */
using System;
using FRX = ZALRELIN.Serialization.NSDictionary;


namespace A {
	internal interface GUV : global::System.IDisposable {
        void I(nint I);
        bool Z();
        bool DL();
        void LL();
        void WL();
        FRX QL(string I);
        void BL();
        string VL {
            get;
        }
        string OL {
            get;
        }
        string PL {
            get;
            set;
        }
        string SL {
            get;
        }
        string XL {
            get;
        }
        string NL {
            get;
        }
        int IL {
            get;
        }
        int JL {
            get;
        }
        string AL {
            get;
        }
        System.Version TL {
            get;
        }
        bool HL {
            get;
        }
        string ZL {
            get;
        }
        string GL {
            get;
        }
        string YL {
            get;
        }
        UUV EL {
            get;
        }
        PDO KL {
            get;
        }
        FRX FL {
            get;
        }
        EUV UL {
            get;
        }

    }
}
