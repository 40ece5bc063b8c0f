using System.Collections.Generic;
using System.Xml;

namespace ZALRELIN.Device.Android
{
	/// <summary>
	/// Keeps the packets a connection received while collecting is on (Enabled, off by default),
	/// for a report of the connection; with it on, the connection also echoes whole packets.
	/// </summary>
	internal class DataCollector
	{
		private readonly List<XmlElement> packets = new List<XmlElement>();

		public static bool Enabled { get; set; }

		public bool TryAdd(XmlElement packet)
		{
			if (!Enabled || packet == null)
			{
				return false;
			}
			lock (packets)
			{
				packets.Add(packet);
			}
			return true;
		}

		public XmlElement[] Packets
		{
			get
			{
				lock (packets)
				{
					return packets.ToArray();
				}
			}
		}
	}
}
