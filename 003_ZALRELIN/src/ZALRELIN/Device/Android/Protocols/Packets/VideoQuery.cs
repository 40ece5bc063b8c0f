/*
 * Video request packet: pairs a MediaAction with one VideoNode, written as a video element, and
 * passes IJ.I(6169) to the IQQuery base.
 */
using System.Xml.Serialization;
using System.Xml;


namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class VideoQuery : IQQuery
	{
		public MediaAction  action;

        [XmlElement("video")]
        public VideoNode item;

		public VideoQuery( MediaAction action, VideoNode item)
            : base(A.IJ.I(6169))
		{
			this.action = action;
            this.item = item;
		}
	}
}
