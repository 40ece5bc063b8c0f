/*
 * CalllogContent wraps an array of CalllogRecord. Each record holds one call's number, time,
 * duration, call type, contact link and read flag.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class CalllogContent
    {
        public CalllogRecord[] Calllog;
    }

    internal class CalllogRecord : A.NKQ
    {
#region Calllog Fields
        public int Id;
        public string Number;
        public DateTime Time;
        public double Duration;
        public A.CIP CallType;

        public int ContactId;
        public string ContactName;

        public bool Read;
#endregion
    }
}
