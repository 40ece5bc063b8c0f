/*
 * Wraps a CalllogRecord built from decoded call values. The decoders create one per entry and read
 * the record back through Data.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class HCalllogRecord : CalllogRecord
    {
        /// <summary>
        /// Data returns this separate inner record, not the HCalllogRecord itself.
        /// </summary>
        CalllogRecord Record;

        /// <summary>
        /// Number must not be null, because it is trimmed with the first-index entry of
        /// Dictionary.TRIM_CHARS. ContactName is stored as given.
        /// </summary>
        public HCalllogRecord(CallLogTypes CallType, string Number, int Duration, DateTime Time, string ContactName)
        {
            this.Record = new CalllogRecord();
            this.Record.Time = Time;
            this.Record.Number = Number.Trim(Dictionary.TRIM_CHARS[1]);
            this.Record.ContactName = ContactName;
            this.Record.Duration = Duration;
            this.Record.CallType = CallType;
        }

        public CalllogRecord Data
        {
            get { return Record; }
        }
    }
}
