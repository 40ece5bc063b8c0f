/*
 * Data record, derived from NKQ, that holds an id, number, time, duration, type, contact and a
 * read flag.
 */
using System;
using ZALRELIN.Device;

namespace A
{
    #region Data

    internal class HTL : NKQ
    {
        public int Id;
        public string Number;
        public DateTime Time;
        public double Duration;
        public CIP CallType;
        public int ContactId;
        public string ContactName;
        public bool Read;
    }

    #endregion
}
