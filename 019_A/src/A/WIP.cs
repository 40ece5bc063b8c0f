using System;
namespace A {
    [Flags]
    public enum WIP {
        I = 0,
        Z = 0,
        DL = 1 //1
    }
}
