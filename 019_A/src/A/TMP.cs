/*
 * Declares a string-keyed file API in which most members take a string I. Five members (I, Z, SL,
 * BL and VL) return XJN after a SyncCompletedHandler and an object. QL opens a Stream, IL, ZL, GL
 * and YL return ZMP entries, and KL exposes an HMP.
 */
using System.Drawing;
using System.IO;
using ZALRELIN.Device;
namespace A
{
    public interface TMP
    {
        XJN I(string I, KDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL);
        XJN Z(string I, GDN Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL);
        /// <summary>
        /// FileOptions is the System.IO flags enum, so values such as Asynchronous and
        /// DeleteOnClose can be combined.
        /// </summary>
        System.IO.Stream QL(string I, AKN Z, FileOptions DL);
        bool OL(string I);
        bool PL(string I, string Z);
        XJN SL(string I, string Z, bool DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL);
        long JL(string I);
        bool AL(string I);
        bool HL(string I, bool Z);
        bool XL(string I);
        ZMP IL(string I);
        string NL(string I);
        ZMP[] ZL(string I);
        ZMP[] GL(string I);
        ZMP[] YL(string I);
        bool EL(string I);
        /// <summary>
        /// BL takes a GDN and a Size first instead of a string.
        /// </summary>
        XJN BL(GDN I, string Z, Size DL, ZALRELIN.Device.SyncCompletedHandler LL, object WL);
        /// <summary>
        /// VL is the only member that takes a second delegate, VJP with its OJP argument, besides
        /// the completion handler.
        /// </summary>
        XJN VL(string I, string Z, ZALRELIN.Device.SyncCompletedHandler DL, VJP LL, object WL);
        HMP KL {
            get;
        }
    }
}
