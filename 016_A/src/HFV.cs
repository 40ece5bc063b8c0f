/*
 * Extends TFV with the method MW, read-only JW and AW, and settable WL, TW and ZW.
 */
namespace A {
	internal interface HFV : TFV {
        void MW();
        bool JW {
            get;
        }
        object AW {
            get;
        }
        string WL {
            get;
            set;
        }
        int TW {
            get;
            set;
        }
        PRN ZW {
            get;
            set;
        }

    }
}
