/*
 * Decodes call log entries from a byte buffer. WPDecoderBase.GetPlistContact reads a fixed header
 * and returns the offset just after it. WPCalllogDecoder and WPCalllogDecoder2 call it first, then
 * walk a run of length-prefixed fields and keep the decoded values as an HCalllogRecord, which
 * Result returns as T0. The two derived decoders read the same field layout but map type codes to
 * meanings differently. Result depends on an earlier GetPlistContact call, and each call returns
 * the offset where decoding stopped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class WinPhoneCalllogDataGroup
    {
    }


    /// <summary>
    /// Reads the shared header and keeps its values so that subclasses can read them through the
    /// const_ properties. The Opera string passed to the constructor is kept for subclasses to
    /// test.
    /// </summary>
    class WPDecoderBase<T0>
    {
        /// <summary>
        /// These header fields are overwritten by every GetPlistContact call, so they describe only
        /// the most recent entry.
        /// </summary>
        private short field_tag;
        private int field_length;
        private byte field_type;
        private short sub_tag;
        private int sub_length;

        /// <summary>
        /// WPCalllogDecoder compares this string with "iPhone" to decide whether it decodes the
        /// call kind.
        /// </summary>
        private string opera;

        public WPDecoderBase(string Opera)
        {
            opera = Opera;
        }

        #region Const properties
        /// <summary>
        /// These are virtual so a subclass can supply fixed values. The decoders use const_length
        /// as the limit of their field loop.
        /// </summary>
        protected virtual short const_tag
        {
            get { return field_tag; }
        }
        protected virtual int const_length
        {
            get { return field_length; }
        }
        protected virtual byte const_type
        {
            get { return field_type; }
        }
        protected virtual short const_sub_tag
        {
            get { return sub_tag; }
        }
        protected virtual int const_sub_length
        {
            get { return sub_length; }
        }

        #endregion

        #region Opera Methods
        public string Opera
        {
            get { return opera; }
        }
        /// <summary>
        /// This is the number of milliseconds from 1970-01-01 to 9999-12-12, recomputed on each
        /// read. WPCalllogDecoder applies a timestamp only when the timestamp is below this value,
        /// so adding it to 1970-01-01 cannot pass 9999-12-12.
        /// </summary>
        public long Mark
        {
            get
            {
                DateTime OrgDt = new DateTime(9999, 12, 12);
                DateTime NewDt = new DateTime(1970, 1, 1);
                return (long)OrgDt.Subtract(NewDt).TotalMilliseconds;
            }
        }
        #endregion

        /// <summary>
        /// The header is a 2-byte tag, a 4-byte length, a 1-byte type, a 2-byte sub tag and a
        /// 4-byte sub length, read in the machine's byte order by BitConverter. For example, with
        /// Begin = 0 and a non-negative tag the method returns 13; with a negative tag it skips 6
        /// more bytes and returns 19.
        /// </summary>
        public virtual int GetPlistContact(byte[] Buffer, int Begin)
        {
            field_tag = BitConverter.ToInt16(Buffer, Begin);
            Begin += 2;

            // A negative tag means 6 extra bytes follow it before the length field.
            if (field_tag < 0)
            {
                Begin += 6;
            }
            field_length = BitConverter.ToInt32(Buffer, Begin);
            Begin += 4;
            field_type = Buffer[Begin];
            Begin += 1;

            sub_tag = BitConverter.ToInt16(Buffer, Begin);
            Begin += 2;
            sub_length = BitConverter.ToInt32(Buffer, Begin);
            Begin += 4;
            return Begin;
        }

        /// <summary>
        /// For reference types this returns null. Each decoder overrides it to return its decoded
        /// record.
        /// </summary>
        internal virtual T0 Result
        {
            get { return default(T0); }
        }
    }

    /// <summary>
    /// Decodes one call log entry. Field type 2 is the call kind, 3 the duration, 4 the timestamp,
    /// 12 the number, and 31 or 159 the contact name.
    /// </summary>
    class WPCalllogDecoder<T0> : WPDecoderBase<T0>
        where T0 : class
    {
        /// <summary>
        /// This is set only when decoding finishes without an exception, and Result reads from it.
        /// </summary>
        HCalllogRecord bits;

        public WPCalllogDecoder(string Opera)
            : base(Opera)
        {
        }

        /// <summary>
        /// Each field is a 2-byte length, a 1-byte type code and that many payload bytes. Unknown
        /// type codes are skipped by their length. The loop stops when the total reaches
        /// const_length, when a length is zero or negative, or when a payload would run past the
        /// buffer.
        /// </summary>
        public override int GetPlistContact(byte[] Buffer, int Begin)
        {
            try
            {
                Begin = base.GetPlistContact(Buffer, Begin);
                short length = 0;
                // len starts at 7 and grows by 3 plus the payload length for each field. For
                // example, with const_length 30 and four 4-byte fields it goes 7, 14, 21, 28, 35,
                // and the loop ends after the fourth field.
                int len = 7;

                string number = string.Empty;
                string username = string.Empty;
                int duration = 0;
                CallLogTypes calltype = CallLogTypes.Unknown;
                DateTime datetime = new DateTime(1970, 1, 1, 0, 0, 0);

                while (len > 0)
                {
                    length = BitConverter.ToInt16(Buffer, Begin);
                    Begin += 2;
                    byte type = Buffer[Begin];
                    Begin += 1;
                    // A negative length passes this check but then fails the length > 0 test
                    // below, which also ends the loop.
                    if (Begin + length <= Buffer.Length)
                    {
                        if (length > 0)
                        {
                            switch (type)
                            {
                                case 2:
                                    // The call kind is decoded only when Opera is "iPhone";
                                    // otherwise it stays Unknown. Byte values 1 and 2 both mean
                                    // Incoming, and any value above 3 leaves the kind unchanged.
                                    if (Opera == "iPhone")
                                    {
                                        switch (Buffer[Begin])
                                        {
                                            case 0x00:
                                                calltype = CallLogTypes.Outgoing;
                                                break;
                                            case 0x01:
                                                calltype = CallLogTypes.Incoming;
                                                break;
                                            case 0x02:
                                                calltype = CallLogTypes.Incoming;
                                                break;
                                            case 0x03:
                                                calltype = CallLogTypes.Missed;
                                                break;
                                        }
                                    }
                                    break;
                                //Duration in Seconds
                                case 3:
                                    duration = BitConverter.ToInt32(Buffer, Begin);
                                    break;
                                case 4:
                                    // milliseconds since Jan 1st 1970
                                    long since1970 = BitConverter.ToInt64(Buffer, Begin);
                                    // The timestamp is applied only when it is below Mark. The
                                    // base date has an unspecified DateTime kind, which
                                    // ToLocalTime treats as UTC before converting it.
                                    if (Mark > since1970)
                                    {
                                        // convert to local time
                                        datetime = datetime.AddMilliseconds(since1970).ToLocalTime();
                                    }
                                    break;
                                case 12:
                                    // The number is the whole payload decoded as UTF-8.
                                    number = System.Text.Encoding.UTF8.GetString(Buffer, Begin, length);
                                    break;

                                case 31:
                                // Either code fills the name. If both occur, the later one wins.
                                case 159:
                                    username = System.Text.Encoding.UTF8.GetString(Buffer, Begin, length);
                                    break;
                            }
                            // The offset and the running total are advanced only for fields with a
                            // positive length that fit inside the buffer.
                            Begin += length;
                            len += (3 + length);
                            if (len >= const_length)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Fields that never appeared keep their defaults: empty number and name, duration
                // 0, kind Unknown, and 1970-01-01 without local conversion. The name is trimmed
                // here; HCalllogRecord trims the number itself.
                this.bits = new HCalllogRecord(calltype, number, duration, datetime, username.Trim(Dictionary.TRIM_CHARS[1]));
                return Begin;
            }
            catch (Exception e)
            {
                // On an exception the message goes to the trace and the offset reached so far is
                // returned. bits keeps whatever it held before.
                System.Diagnostics.Trace.WriteLine("Found exception while decode." + e.Message);
                return Begin;
            }
        }
        /// <summary>
        /// This is the inner CalllogRecord from HCalllogRecord.Data. The as-cast gives null if T0
        /// is not compatible with it.
        /// </summary>
        internal override T0 Result
        {
            get { return this.bits.Data as T0; }
        }
    }

    /// <summary>
    /// Uses the same header and field loop as WPCalllogDecoder, with a different code map: 4 is the
    /// call kind, 2 the duration, 3 the timestamp, 5 the number, and 10 or 138 the contact name.
    /// </summary>
    class WPCalllogDecoder2<T0> : WPDecoderBase<T0>
        where T0 : class
    {
        HCalllogRecord bits;

        public WPCalllogDecoder2(string Opera)
            : base(Opera)
        {
        }

        public override int GetPlistContact(byte[] Buffer, int Begin)
        {
            try
            {
                Begin = base.GetPlistContact(Buffer, Begin);
                short length = 0;
                int len = 7;
                int nextIndex = 0;

                string number = string.Empty;
                string username = string.Empty;
                int duration = 0;
                CallLogTypes calltype = CallLogTypes.Unknown;
                DateTime datetime = new DateTime(1970, 1, 1, 0, 0, 0);

                while (len > 0)
                {
                    nextIndex++;
                    length = BitConverter.ToInt16(Buffer, Begin);
                    Begin += 2;
                    byte type = Buffer[Begin];
                    Begin += 1;
                    if (Begin + length <= Buffer.Length)
                    {
                        if (length > 0)
                        {
                            switch (type)
                            {
                                case 4:
                                    // The call kind is decoded whatever Opera is. Here 0x02 means
                                    // Missed, and any other value leaves the kind unchanged.
                                    switch (Buffer[Begin])
                                    {
                                        case 0x00:
                                            calltype = CallLogTypes.Outgoing;
                                            break;
                                        case 0x01:
                                            calltype = CallLogTypes.Incoming;
                                            break;
                                        case 0x02:
                                            calltype = CallLogTypes.Missed;
                                            break;
                                    }
                                    break;
                                //Duration in Seconds
                                case 2:
                                    duration = BitConverter.ToInt32(Buffer, Begin);
                                    break;
                                //timestamp
                                case 3:
                                    // milliseconds since Jan 1st 1970
                                    long since1970 = BitConverter.ToInt64(Buffer, Begin);
                                    // No Mark check is made here, so every timestamp is added to
                                    // 1970-01-01 and then converted to local time.
                                    datetime = datetime.AddMilliseconds(since1970).ToLocalTime();
                                    break;

                                case 5:
                                    // The number is the whole payload decoded as UTF-8.
                                    number = System.Text.Encoding.UTF8.GetString(Buffer, Begin, length);
                                    break;
                                case 10:
                                    // Each byte is widened to a char on its own, with no
                                    // multi-byte decoding, and appended to any name already
                                    // collected. Type 138 below replaces the name instead.
                                    for (int i = 0; i < length; i++)
                                    {
                                        username += (char)Buffer[Begin + i];
                                    }
                                    break;
                                case 138:
                                    username = System.Text.Encoding.UTF8.GetString(Buffer, Begin, length);
                                    break;
                            }
                            Begin += length;
                            len += (3 + length);
                            // The loop ends once the running total reaches the header length, as
                            // in WPCalllogDecoder.
                            if (len >= this.const_length)
                            {
                                nextIndex = 0;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Defaults and trimming follow WPCalllogDecoder: missing fields keep their initial
                // values, and the name is trimmed before the record is built.
                this.bits = new HCalllogRecord(calltype, number, duration, datetime, username.Trim(Dictionary.TRIM_CHARS[1]));
                return Begin;
            }
            catch (Exception e)
            {
                // On an exception the message goes to the trace, the current offset is returned,
                // and bits is left unchanged.
                System.Diagnostics.Trace.WriteLine("Found exception while decode." + e.Message);
                return Begin;
            }
        }
        internal override T0 Result
        {
            get { return this.bits.Data as T0; }
        }
    }

    class WPContactsDecoder<T0>:WPDecoderBase<T0>
        where T0 : class
    {
        List<ContactRecord.AddressPropertyRecord> _structAddress = new List<ContactRecord.AddressPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> _structNormal = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.OrganizationPropertyRecord> _structOrganization = new List<ContactRecord.OrganizationPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> _structNote = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> _structRingpattern = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.DatePropertyRecord> _structDate = new List<ContactRecord.DatePropertyRecord>();
        List<ContactRecord.StringPropertyRecord> _structStringRecord = new List<ContactRecord.StringPropertyRecord>();

        ContactRecord.AddressPropertyRecord _homeAddress = new ContactRecord.AddressPropertyRecord();
        ContactRecord.AddressPropertyRecord _workAddress = new ContactRecord.AddressPropertyRecord();
        ContactRecord.NormalPropertyRecord _name = new ContactRecord.NormalPropertyRecord();
        ContactRecord.OrganizationPropertyRecord _department = new ContactRecord.OrganizationPropertyRecord();
        ContactRecord.NormalPropertyRecord _jobTitle = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _mobile = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _mobile2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _homePhone = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _homePhone2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _workPhone = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _workPhone2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _otherPhone = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _workFax = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _homeFax = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord _paper = new ContactRecord.NormalPropertyRecord();
        ContactRecord.DatePropertyRecord _birthday = new ContactRecord.DatePropertyRecord();
        ContactRecord.DatePropertyRecord _anniversaryday = new ContactRecord.DatePropertyRecord();

        ContactRecordBase _record;

        public WPContactsDecoder(string Opera)
            : base(Opera)
        {

        }

        /// <summary>
        /// The as-cast returns null when _record is null or is not a T0.
        /// </summary>
        internal override T0 Result
        {
            get { return this._record as T0; }
        }
    }
}
