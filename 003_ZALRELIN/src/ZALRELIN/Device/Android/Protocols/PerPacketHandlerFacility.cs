using System;
using System.Xml;

namespace ZALRELIN.Device.Android.Protocols
{
	/// <summary>
	/// A request waiting for its replies on the connection: each reply with its id is handed to
	/// TriggerSync, which is true once the request is finished (a paged answer is false until its
	/// last page); a null reply means the connection closed.
	/// </summary>
	internal interface PerPacketHandlerFacility : IDisposable
	{
		bool TriggerSync(object sender, XmlElement result);

		bool IsCancelled { get; }
	}
}
