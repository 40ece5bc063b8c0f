using System.Xml.Serialization;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Text;

using A;

using ZALRELIN.Device.Android.Serialization;
using ZALRELIN.Device.Android.Drawing;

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
