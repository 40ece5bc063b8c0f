/*
 * Declares a record with twelve read-write strings, a byte array EV, two DateTimes (FV and BW), a
 * bool QO, and eleven read-only child lists. The lists are typed JRP (QMP items) once, GRP (PMP
 * items) twice, HRP four times, and ZRP, KRP, YRP and ERP once each. SRP collects these records,
 * and FRP holds them as an array.
 */
namespace A {
    public interface RRP : IKQ, XJP, QRP, WRN {
        string AV {
            get; set;
        }
        string TV {
            get; set;
        }
        string HV {
            get; set;
        }
        string ZV {
            get; set;
        }
        string GV {
            get; set;
        }
        byte[] EV {
            get; set;
        }
        string YV {
            get; set;
        }
        string KV {
            get; set;
        }
        System.DateTime FV {
            get; set;
        }
        /// <summary>
        /// BW is settable here, whereas FXP and PXP declare a BW that is read-only.
        /// </summary>
        System.DateTime BW {
            get; set;
        }
        string CV {
            get; set;
        }
        string UV {
            get; set;
        }
        string DO {
            get; set;
        }
        string LO {
            get; set;
        }
        string WO {
            get; set;
        }
        bool QO {
            get; set;
        }
        /// <summary>
        /// The child lists have getters only, so callers change the lists' contents instead of
        /// replacing the lists.
        /// </summary>
        JRP BO {
            get;
        }
        HRP OO {
            get;
        }
        HRP VO {
            get;
        }
        ZRP PO {
            get;
        }
        KRP SO {
            get;
        }
        YRP XO {
            get;
        }
        HRP NO {
            get;
        }
        GRP IO {
            get;
        }
        GRP RO {
            get;
        }
        ERP MO {
            get;
        }
        HRP JO {
            get;
        }
    }
}
