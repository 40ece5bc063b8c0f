/*
 * Builds an item command's packet lazily. The base gets no packet, and the first read of XL asks
 * the factory for one from the item and caches it in jq.
 */
namespace A
{
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class GN : TN
    {
        private EN packetFactory;

        public GN(IKQ item, EN packetFactory, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(item, null, responseHandler, completedHandler, userState)
        {
            this.packetFactory = packetFactory;
        }

        public override IQPacket XL
        {
            get
            {
                // Without a factory, XL stays null.
                if ((jq == null) && (packetFactory != null))
                {
                    jq = packetFactory(YV);
                }
                return base.XL;
            }
        }
    }
}
