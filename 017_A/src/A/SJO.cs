using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// An outgoing attachment as DAO stores it as a message piece: the attachment (QT), the
    /// message it belongs to (JU), its part index in that message (PartIndex, negative when it has
    /// none), its content type (ZL) and its media type (LW).
    /// </summary>
    internal class SJO
    {
        public SLV QT;

        public PJO JU;

        public int PartIndex;

        public string ZL;

        public MediaType LW;
    }
}
