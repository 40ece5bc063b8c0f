using System;
namespace A {
    /// <summary>
    /// The value 1 is unused, so bits start at 2. The trailing comments give each value in hex.
    /// </summary>
    [Flags]
    public enum UNP {
        None = 0,
        IsSystem = 2, //2
        IsDaemon = 4, //4
        IsRunning = 8, //8
        CanntMove = 16, //10
        IsBoot = 32, //20
        IsUser = 64, //40
        IsIllegal = 128, //80
        // 005's name for the state of a backed-up package: a user's package.
        DL = IsUser
    }
}
