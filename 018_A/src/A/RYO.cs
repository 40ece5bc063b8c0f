/*
 * Declares shared enums, interfaces and event delegates that carry no behavior of their own. OYO
 * is the type of the byte-order argument that JKO's byte-array read and write methods accept and
 * pass on. CYO and OEO each pair a BinaryWriter method with a BinaryReader method returning bool,
 * and UYO takes CYO instances.
 */
using System;
using System.IO;

namespace A
{
    public enum JYO : int
    {
        I = 0,

        Z = 1,

        DL = 2,

        LL = 3,
    }

    /// <summary>
    /// JKO passes this value unchanged to PYO.ef and SYO.I, so those methods decide what each value
    /// means.
    /// </summary>
    public enum OYO : int
    {
        I = 0,
        Z = 1
    }

    public interface CYO
    {
        bool VL(BinaryWriter bw);
        bool BL(BinaryReader br);
        Int64 OL { get; }
        string PL { get; }
        Int32 SL { get; }
        Int32 QL { get; }
    }

    public enum SKO : int
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 5,
        BL = 6,
        VL = 7,
        OL = 8,
        PL = 9,
        SL = 10,
        XL = 11,
        NL = 12,
        IL = 13,
        JL = 14,
        AL = 15,
        TL = 16,
        HL = 17,
        ZL = 18,
        GL = 19,
        YL = 20,
        EL = 21,
        KL = 22,
        FL = 23,
        UL = 24,
        DW = 25,
        LW = 26,
        WW = 27,
        QW = 28,
        BW = 29,
        VW = 30,
        OW = 31,
        PW = 32,
        SW = 33,
        XW = 34,
        NW = 35,
    }

    public enum IKO : int
    {
        I = 2,
        Z = 3,
        DL = 6,
        /// <summary>
        /// Declared last but valued 0, so LL is what default(IKO) and an unset IKO field hold.
        /// </summary>
        LL = 0
    }

    public interface OEO
    {
        Int64 DL { get; }
        Int32 LL { get; }
        bool I(BinaryReader br, Int64 total);
        bool Z(BinaryWriter bw);
    }

    public interface XYO
    {
        OEO I { get; }
    }

    public interface UYO
    {
        DEO DL { get; }
        void XL(CYO I);
        void NL(CYO I);
    }

    public interface WEO
    {
        Int32 IL { get; set; }
        Int32 JL { get; set; }
        Int32 AL { get; set; }
    }

    public enum HYO : int
    {
        I = 0,
        Z = 1,
        DL = 2
    }

    public enum QKO : int
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4
    }

    /// <summary>
    /// No member is 0, so default(LKO) has no name here, and values jump from 7 to 28 and from 34
    /// to 42.
    /// </summary>
    public enum LKO : int
    {
        I = 7,
        Z = 28,
        DL = 29,
        LL = 30,
        WL = 31,
        QL = 32,
        BL = 33,
        VL = 34,
        OL = 42,
        PL = 52
    }

    public enum GEO : int
    {
        I = 0,

        Z = 1,

        DL = 2,

        LL = 12,

        WL = 4,

        QL = 6,

        BL = 8,


        /// <summary>
        /// In hex, VL is 0x200000, and OL, PL, SL and ZL are 0x202000, 0x200002, 0x202002 and
        /// 0x202001: VL combined by bitwise OR with 0x2000, with DL's 2 or with Z's 1.
        /// </summary>
        VL = 2097152,

        OL = 2105344,

        PL = 2097154,

        SL = 2105346,

        XL = 33,

        NL = 35,

        IL = 64,

        JL = 66,

        AL = 1048576,

        TL = 8196,

        HL = 8198,

        ZL = 2105345,

        GL = 4194304,

        YL = 8388608,

        EL = 16384
    };

    public delegate void XEO(object sender, SEO e);

    public delegate void HEO(object sender, TEO e);
}
