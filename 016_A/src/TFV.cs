/*
 * Contract: IW takes an int, and RW exposes a read-only int.
 */
namespace A {
	internal interface TFV {
        void IW(int I);
        int RW {
            get;
        }

    }
}
