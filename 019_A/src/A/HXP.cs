/*
 * Numeric enum with aliases: I, Z and JL all equal 0, and AL equals NL (13), so ToString on those
 * values may print either name.
 */
namespace A {
    public enum HXP {
        I = 0,
        Z = 0,
        DL = 1,
        /// <summary>
        /// The values jump from 4 to 8 and include 101 and 104, so Enum.IsDefined is false for 5,
        /// 6, 7 and 9.
        /// </summary>
        LL = 101,
        WL = 2,
        QL = 3,
        BL = 4,
        VL = 104,
        OL = 8,
        PL = 10,
        SL = 11,
        XL = 12,
        NL = 13,
        IL = 14,
        JL = 0,
        AL = 13
    }
}
