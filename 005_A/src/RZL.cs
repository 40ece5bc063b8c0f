using System;
using System.Drawing;
using System.IO;
using DEVICE = ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// One attachment of a message of the backup file (its record YHL): a file held in the
    /// archive, read and written through the backup's file system like the other media items.
    /// </summary>
    internal class RZL : BAL<YHL>, WTP
    {
        private NZL message;

        public RZL(NZL message, YHL record)
        {
            this.message = message;
            QT = record;
        }

        public RZL(NZL message, string path)
            : base(path)
        {
            this.message = message;
        }

        public override WAL EQ { get { return message.JU.JU.JU.JW; } }

        public NZL JU { get { return message; } }

        public object NL { get { return QT.Id; } }

        /// <summary>The backup keeps no picture of an attachment.</summary>
        public Image TJ(Size size) { return null; }

        string CXP.AL => AL;
        string CXP.TL => TL;
        string CXP.HL => HL;
        string CXP.ZL => ZL;
        QNP CXP.JL => JL;
        BNP CXP.GL => GL;
        Stream CXP.YL(AKN mode, FileOptions options) => YL(mode, options);
        XJN CXP.EL(GDN kind, DEVICE.SyncCompletedHandler onCompleted, object state) => EL(kind, onCompleted, state);
        XJN CXP.KL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => KL(target, onCompleted, state);
        XJN CXP.FL(GDN kind, Size size, DEVICE.SyncCompletedHandler onCompleted, object state) => FL(kind, size, onCompleted, state);
        XJN CXP.UL(KDN target, DEVICE.SyncCompletedHandler onCompleted, object state) => UL(target, onCompleted, state);
        string FXP.DW { get => DW; set => DW = value; }
        DEVICE.MediaType FXP.LW => LW;
        long FXP.WW => WW;
        DateTime FXP.QW => QW;
        DateTime FXP.BW => BW;
        XJN WRN.LL(DEVICE.SyncItemCompletedHandler onItemCompleted, object state) => LL(onItemCompleted, state);
    }
}
