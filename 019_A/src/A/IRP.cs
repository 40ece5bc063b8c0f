using System;
namespace A {
    /// <summary>
    /// Each member is one bit. The trailing comments give each value in hex, for example 16 is
    /// 0x10.
    /// </summary>
    [Flags]
    public enum IRP {
        I = 1, //1
        Z = 2, //2
        DL = 4, //4
        LL = 8, //8
        WL = 16, //10
        QL = 32, //20
        BL = 64, //40
        VL = 128, //80
        // 005's name for every bit.
        All = 255, //ff
        // The names 003's contact service (GP.FB) gives its capabilities, of another version: no
        // file says which of the bits above they are, so they are new bits.
        DeviceStorage = 256, //100
        CopyApp = 512 //200
    }
}
