using System;

namespace A
{
    /// <summary>
    /// The transaction side of a music library (PDO): Z opens or nests a transaction, DL ends it
    /// and writes the library back, WL/QL bracket a load; I reads the library in; XW is the key
    /// the library is written with.
    /// </summary>
    internal interface ZUV
    {
        bool I(HFV I);
        void Z();
        void DL();
        void WL();
        void QL();
        string XW
        {
            get;
        }
    }
}
