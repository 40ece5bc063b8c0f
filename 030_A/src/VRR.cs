/*
 * Defines a table of Guid values, each parsed from the string LYR.I returns at a fixed byte offset
 * in its resource table. As static readonly fields they are all created when VRR is first
 * initialised, so that first access also loads LYR's resource. BNR passes DW and PW when it
 * creates its inner object.
 */
using System;

namespace A
{
    public class VRR
    {
        /// <summary>
        /// The fields are assigned in declaration order inside the type initializer, so an
        /// exception from any one of them surfaces as TypeInitializationException and leaves every
        /// field of VRR unusable.
        /// </summary>
        public static readonly Guid I = new Guid(LYR.I(70));
        public static readonly Guid Z = new Guid(LYR.I(147));
        /// <summary>
        /// Guid(string) throws FormatException for text in no accepted layout, including the empty
        /// string that LYR.I returns for a zero-length entry.
        /// </summary>
        public static readonly Guid DL = new Guid(LYR.I(224));
        public static readonly Guid LL = new Guid(LYR.I(297));
        public static readonly Guid WL = new Guid(LYR.I(374));
        public static readonly Guid QL = new Guid(LYR.I(451));
        public static readonly Guid BL = new Guid(LYR.I(528));
        public static readonly Guid VL = new Guid(LYR.I(605));
        public static readonly Guid OL = new Guid(LYR.I(682));
        public static readonly Guid PL = new Guid(LYR.I(759));
        public static readonly Guid SL = new Guid(LYR.I(836));
        public static readonly Guid XL = new Guid(LYR.I(913));
        public static readonly Guid NL = new Guid(LYR.I(990));
        public static readonly Guid IL = new Guid(LYR.I(1067));
        public static readonly Guid JL = new Guid(LYR.I(1144));
        public static readonly Guid AL = new Guid(LYR.I(1221));
        public static readonly Guid TL = new Guid(LYR.I(1298));
        public static readonly Guid HL = new Guid(LYR.I(1375));
        public static readonly Guid ZL = new Guid(LYR.I(1452));
        public static readonly Guid GL = new Guid(LYR.I(1529));
        public static readonly Guid YL = new Guid(LYR.I(1606));
        /// <summary>
        /// Each number is a byte offset into LYR.g at which a length prefix starts, not an index of
        /// entries.
        /// </summary>
        public static readonly Guid EL = new Guid(LYR.I(1679));
        public static readonly Guid KL = new Guid(LYR.I(1752));
        public static readonly Guid FL = new Guid(LYR.I(1825));
        public static readonly Guid UL = new Guid(LYR.I(1898));
        /// <summary>
        /// DW is the first identifier BNR's constructor passes to RIR.I.
        /// </summary>
        public static readonly Guid DW = new Guid(LYR.I(1971));
        public static readonly Guid LW = new Guid(LYR.I(2044));
        public static readonly Guid WW = new Guid(LYR.I(2117));
        public static readonly Guid QW = new Guid(LYR.I(2190));
        public static readonly Guid BW = new Guid(LYR.I(2263));
        public static readonly Guid VW = new Guid(LYR.I(2336));
        public static readonly Guid OW = new Guid(LYR.I(2409));
        /// <summary>
        /// PW is the second identifier BNR's constructor passes to RIR.I.
        /// </summary>
        public static readonly Guid PW = new Guid(LYR.I(2482));
        public static readonly Guid SW = new Guid(LYR.I(2555));
        public static readonly Guid XW = new Guid(LYR.I(2628));
        public static readonly Guid NW = new Guid(LYR.I(2705));
        public static readonly Guid IW = new Guid(LYR.I(2782));
        public static readonly Guid RW = new Guid(LYR.I(2859));
        public static readonly Guid MW = new Guid(LYR.I(2936));
        public static readonly Guid JW = new Guid(LYR.I(3013));
        public static readonly Guid AW = new Guid(LYR.I(3090));
        public static readonly Guid TW = new Guid(LYR.I(3167));
        public static readonly Guid ZW = new Guid(LYR.I(3244));
        public static readonly Guid GW = new Guid(LYR.I(3321));
        public static readonly Guid YW = new Guid(LYR.I(3398));
        public static readonly Guid EW = new Guid(LYR.I(3475));
        public static readonly Guid KW = new Guid(LYR.I(3552));
        public static readonly Guid FW = new Guid(LYR.I(3629));
        public static readonly Guid CW = new Guid(LYR.I(3706));
        public static readonly Guid UW = new Guid(LYR.I(3783));
        public static readonly Guid LQ = new Guid(LYR.I(3860));
        public static readonly Guid WQ = new Guid(LYR.I(3937));
        public static readonly Guid BQ = new Guid(LYR.I(4014));
        public static readonly Guid VQ = new Guid(LYR.I(4091));
        public static readonly Guid OQ = new Guid(LYR.I(4168));
        public static readonly Guid PQ = new Guid(LYR.I(4245));
        public static readonly Guid SQ = new Guid(LYR.I(4322));
        public static readonly Guid XQ = new Guid(LYR.I(4399));
        public static readonly Guid NQ = new Guid(LYR.I(4476));
        public static readonly Guid IQ = new Guid(LYR.I(4553));
        public static readonly Guid RQ = new Guid(LYR.I(4630));
        public static readonly Guid MQ = new Guid(LYR.I(4707));
        public static readonly Guid JQ = new Guid(LYR.I(4784));
        public static readonly Guid AQ = new Guid(LYR.I(4861));
        public static readonly Guid TQ = new Guid(LYR.I(4938));
        public static readonly Guid HQ = new Guid(LYR.I(5015));
        public static readonly Guid ZQ = new Guid(LYR.I(5092));
        public static readonly Guid GQ = new Guid(LYR.I(5169));
        public static readonly Guid YQ = new Guid(LYR.I(5246));
        public static readonly Guid EQ = new Guid(LYR.I(5323));
        public static readonly Guid KQ = new Guid(LYR.I(5400));
        public static readonly Guid FQ = new Guid(LYR.I(5477));
        public static readonly Guid CQ = new Guid(LYR.I(5554));
    }
}
