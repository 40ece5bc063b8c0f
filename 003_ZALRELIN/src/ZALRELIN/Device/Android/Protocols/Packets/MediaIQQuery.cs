using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Unlike the other queries, the namespace is chosen by the caller.
    /// </summary>
    public class MediaIQQuery : IQQuery
    {
        public MediaAction action;

        public MediaIQQuery(string ns, MediaAction action)
            : base(ns)
        {
            this.action = action;
        }
    }
}
