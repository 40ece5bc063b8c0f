using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Carries one playlist and an action; the same namespace key as GetPlaylists.
    /// </summary>
    public class PlaylistQuery : IQQuery
    {
        public MediaAction action;

        /// <summary>
        /// Renamed so the element reads playlist rather than item.
        /// </summary>
        [System.Xml.Serialization.XmlElement("playlist")]
        public PlaylistResponse.PlaylistNode item;

        public PlaylistQuery(MediaAction action, PlaylistResponse.PlaylistNode item)
            : base(IJ.I(6302))
        {
            this.action = action;
            this.item = item;
        }
    }
}
