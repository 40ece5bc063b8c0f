using System;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Marks the field that identifies a record in a packet (DataSubNode.id, ContactNode.nameid).
    /// No file reads the mark; it is kept as the packets give it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class IdentityAttribute : Attribute
    {
    }
}
