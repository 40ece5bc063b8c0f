using System.Xml.Serialization;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Text;

using A;

// The serializer is 023's PMX, through the IQ packet as for the built packets (the namespaces
// ZALRELIN.Device.Android.Serialization and .Drawing this file imported are in no file).

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Acts on one image, sent as an "image" element.
    /// </summary>
    public class ImageQuery : IQQuery
	{
		public MediaAction  action;

        [XmlElement("image")]
        public ImageNode item;

		public ImageQuery( MediaAction action, ImageNode item)
            : base(IJ.I(6413))
		{
			this.action = action;
            this.item = item;
		}
	}
}
