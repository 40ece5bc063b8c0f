/*
 * Audio request packet: pairs a MediaAction with one AudioNode, written as an audio element, and
 * passes IJ.I(6319) to the IQQuery base.
 */
using System.Xml.Serialization;
using System.Xml;


namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class AudioQuery : IQQuery
	{
		public MediaAction  action;

        [XmlElement("audio")]
        public AudioNode items;

		public AudioQuery( MediaAction action,AudioNode items)
            : base(A.IJ.I(6319))
		{
			this.action = action;
            this.items = items;
		}
	}

 
}
