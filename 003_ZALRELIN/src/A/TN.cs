/*
 * Runs a command about one IKQ item. The action comes from the item state WY. SL calls DH on the
 * item when the reply succeeds and KG when it does not, and cancelling through DL also calls KG.
 * For a delete of a CXP item, the file is removed directly before the reply is judged.
 */
namespace A
{
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class TN : AN
    {
        public TN(IKQ item, IQPacket packet, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(packet, null, completedHandler, userState, (object) item, GetAction(item.WY))
        {
        }

        public TN(IKQ item, IQPacket packet, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(packet, responseHandler, completedHandler, userState, (object) item, GetAction(item.WY))
        {
        }

        /// <summary>
        /// The order of steps matters. The state can be rewritten here before the success check,
        /// and again by a callback inside base.SL, such as IN.OnRemoveResponse. That is why the
        /// failure check reads the state only after base.SL.
        /// </summary>
        protected internal override void SL(object sender, IQResponseEventArgs e)
        {
            // For a remove on a file item with a known device serial (_uid), the file is deleted directly; if
            // that succeeds, the reply is treated as a success.
            if ((base.Action == SRN.Delete) && ((YV as CXP) != null) && (jp != null))
            {
                if (!string.IsNullOrEmpty(jp._uid))
                {
                    CXP file = (CXP)YV;
                    YMN task = A.I.DeleteFile(jp._uid, file.TL, null, AJ.I);
                    // When the direct delete fails, the device reply's own state stands.
                    if ((task != null) && base.BB(task))
                    {
                        e.State = IQResponseType.response;
                    }
                }
            }
            if (e.State == IQResponseType.response)
            {
                YV.DH();
            }
            base.SL(sender, e);
            if (e.State != IQResponseType.response)
            {
                YV.KG();
            }
        }

        /// <summary>
        /// Cancelling marks the item with KG, the same as a failed reply.
        /// </summary>
        public override void DL()
        {
            base.DL();
            if (YV != null)
            {
                YV.KG();
            }
        }

        /// <summary>
        /// Item states without a mapping give SRN.None.
        /// </summary>
        private static SRN GetAction(RKQ state)
        {
            switch (state)
            {
                case RKQ.Modified:
                    return SRN.Update;

                case RKQ.Deleted:
                    return SRN.Delete;

                case RKQ.Added:
                    return SRN.Add;
            }
            return SRN.None;
        }

        /// <summary>
        /// Gives a typed view of the item passed to the constructor.
        /// </summary>
        public IKQ YV =>
            (IKQ)((JN)this).YV;
    }
}
