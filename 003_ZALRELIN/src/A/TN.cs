namespace A
{
    using ZALRELIN.Device.Android.Protocols.Packets;

    /// <summary>
    /// An item command whose completion action comes from the item's state.
    /// </summary>
    internal class TN : AN
    {
        public TN(IKQ item, IQPacket packet, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(packet, null, completedHandler, userState, (object) item, GetAction(item.WY))
        {
        }

        public TN(IKQ item, IQPacket packet, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(packet, responseHandler, completedHandler, userState, (object) item, GetAction(item.WY))
        {
        }

        protected internal override void SL(object sender, IQResponseEventArgs e)
        {
            // For a remove on a file item with a known oc path, the file is deleted directly; if
            // that succeeds, the reply is treated as a success.
            if ((base.YV == SRN.PP) && (BY.I(YV) != null) && (jp != null))
            {
                if (!string.IsNullOrEmpty(jp.oc))
                {
                    CXP file = VY.I(YV);
                    YMN task = A.I.I(jp.oc, file.TL, null, AJ.I);
                    if ((task != null) && base.BB(task))
                    {
                        e.State = IQResponseType.response;
                    }
                }
            }
            // DH runs before the response callback on success; on failure KG runs after it.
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
        /// Cancelling also calls KG on the item.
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
        /// Item states without a mapping give SRN.DP.
        /// </summary>
        private static SRN GetAction(RKQ state)
        {
            switch (state)
            {
                case RKQ.PP:
                    return SRN.I;

                case RKQ.AU:
                    return SRN.PP;

                case RKQ.HL:
                    return SRN.AU;
            }
            return SRN.DP;
        }

        public IKQ YV =>
            QY.I(base.YV);
    }
}
