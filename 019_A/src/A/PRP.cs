/*
 * Flags enum of field groups. Bit 16 is skipped (Address is 32), and All (65535) sets all sixteen
 * low bits, including 16 and 32768, which no member names.
 */
using System;
namespace A {
    [Flags]
    public enum PRP {
        None = 0,
        Custom = 1, //1
        /// <summary>
        /// Bits combine, so Number | Email is 6; VRP.LS holds such a mix.
        /// </summary>
        Number = 2, //2
        Email = 4, //4
        Im = 8, //8
        Address = 32, //20
        Organization = 64, //40
        SipAddress = 128, //80
        WebSites = 256, //100
        IMProviders = 512, //200
        Dates = 1024, //400
        NickName = 2048, //800
        Note = 4096, //1000
        InternetCall = 8192, //2000
        Groups = 16384, //4000
        All = 65535 //FFFF
    }

}
