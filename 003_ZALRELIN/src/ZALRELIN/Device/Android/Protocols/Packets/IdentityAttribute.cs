using System;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Marks the field that identifies a record in a packet (DataSubNode.id, ContactNode.nameid).
    /// It is 023's key mark QMX (the serializer PMX's KeyAttribute) under the packets' name: PMX
    /// writes a key field even where it equals the original, so a contact update written as its
    /// changes against the original (Contact.WriteXml) still names the record.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class IdentityAttribute : A.QMX
    {
    }
}
