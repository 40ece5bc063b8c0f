using System;
namespace A {
    [Flags]
    public enum LIP {
        I = 0,
        Z = 0,
        DL = 1, //1
        LL = 2, //2
        WL = 3, //3
    }
}
