/*
 * Parses one message record from a byte buffer after the base JLI header and fills ELI's
 * MsgItemRecord. Fixed offsets from the record start give the time and send state. A loop then
 * walks length-type-body fields for the title, session id and content until the counted bytes
 * reach Z. QL returns the index it reached; on any exception it traces the message and returns
 * that index, leaving the record partly filled. ELI creates the record lazily with its defaults.
 */
using System;
using System.Diagnostics;
using System.Text;

using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    internal class YLI<T0> : JLI<T0> where T0 : class
    {
        /// <summary>
        /// One record per parser: a second QL call appends to Number again, and also to Content
        /// when two-byte decoding is used.
        /// </summary>
        private ELI messageRecord;

        public YLI(string type)
            : base(type)
        {
            messageRecord = new ELI();
        }

        public override int QL(byte[] bytes, int index)
        {
            try
            {
                index = base.QL(bytes, index);

                // Stops right after the header when Z is zero or less or when fewer than 16 bytes
                // follow.
                if (this.Z <= 0 || index + 16 > bytes.Length)
                {
                    return index;
                }

                // Counts consumed bytes against Z, starting at 7; each field adds its 3 header
                // bytes plus its body. Example: with Z at 30, a 10-byte body brings the count to
                // 20, a 5-byte body to 28, and an empty field to 31, which ends the loop.
                int nrecord = 7;
                // Offsets such as +3, +4, +11, +16 and +32 are read from start, while index moves
                // through the fields from that same start.
                int start = index;

                // message time
                long time = BitConverter.ToInt64(bytes, start + 16);
                var utcBase = new DateTime(1970, 1, 1);

                // Milliseconds since 1970 are used only when positive and not above VL; otherwise
                // the epoch itself is kept. Example: 1000 gives 00:00:01 on 1 January 1970.
                // ToLocalTime treats this unspecified kind as UTC.
                if (VL >= time && time > 0) { utcBase = utcBase.AddMilliseconds(time); }
                messageRecord.I.Time = utcBase.ToLocalTime();

                short bodyLen = 0;

                // message send state for IM
                switch (bytes[start + 4])
                {
                    // Most values of the byte at +4 give Sent.
                    case 0:
                    case 16:
                    case 24:
                    case 32:
                    case 48:
                    case 56:
                    case 0xe0: // Live message
                    case 0xf8: // Revoke message
                        messageRecord.I.SendState = VTP.Sent;
                        break;
                    // For these values the byte at +11 decides: 1 gives Sent, 127 gives Received,
                    // and any other value leaves SendState as it was.
                    case 96:
                    case 112:
                    case 120:
                        switch (bytes[start + 11])
                        {
                            case 1:
                                messageRecord.I.SendState = VTP.Sent;
                                break;
                            case 127:
                                messageRecord.I.SendState = VTP.Received;
                                break;
                        }
                        break;
                    default:
                        messageRecord.I.SendState = VTP.Sent;
                        break;
                }

                // message send state for Revoke message
                if (bytes[start + 3] == 1) // Revoked message
                {
                    // Every branch sets Revoked, so a 1 at +3 marks the message revoked whatever
                    // +4 holds.
                    switch (bytes[start + 4])
                    {
                        case 0:
                        case 1:
                        case 16:
                        case 17:
                        case 24:
                        case 25:
                        case 33:
                        case 57:
                            messageRecord.I.SendState = VTP.Revoked;
                            break;
                        default:
                            messageRecord.I.SendState = VTP.Revoked;
                            break;
                    }
                }

                while (nrecord > 0)
                {
                    bodyLen = BitConverter.ToInt16(bytes, index);
                    index += 2;
                    byte ctype = bytes[index];
                    index++;
                    // A body that would run past the buffer ends the loop before any of it is
                    // read.
                    if (index + bodyLen > bytes.Length) break;

                    if (bodyLen > 0)
                    {
                        // A 2 at +32 selects two-byte content decoding in place of UTF-8.
                        bool isUnicodeFormat = bytes[start + 32] == 2;

                        switch (ctype)
                        {
                            // Title
                            case 2:
                                {
                                    byte[] recvBytes = new byte[bodyLen];
                                    Array.Copy(bytes, index, recvBytes, 0, bodyLen);
                                    string bStr = Encoding.UTF8.GetString(recvBytes).Trim('\0');
                                    // Only the text after the last inner NUL is kept; for example
                                    // "ab" NUL "cd" leaves "cd".
                                    int pos = bStr.LastIndexOf('\0');
                                    if (0 < pos && pos + 1 < bStr.Length)
                                    {
                                        bStr = bStr.Substring(pos + 1);
                                    }

                                    // Each title is appended with a separator, so several title
                                    // fields build a list; trailing commas are trimmed after the
                                    // loop.
                                    messageRecord.I.Number = string.Concat(messageRecord.I.Number, bStr.Trim(), ZQI.I(1735));
                                }
                                break;
                            case 17:
                                messageRecord.SessionId = BitConverter.ToInt64(bytes, index);
                                break;
                            case 4:
                                {
                                    byte[] recvBytes = new byte[bodyLen];
                                    Array.Copy(bytes, index, recvBytes, 0, bodyLen);
                                    if (isUnicodeFormat)
                                    {
                                        for (int tCount = 0; tCount < bodyLen; tCount++)
                                        {
                                            // Reads each pair high byte first and advances tCount
                                            // twice per pass. Example: 0x4E followed by 0x2D gives
                                            // character 0x4E2D.
                                            long charCode = recvBytes[tCount++] * 256 + recvBytes[tCount];
                                            messageRecord.I.Content += (char)charCode;
                                        }
                                    }
                                    else
                                    {
                                        messageRecord.I.Content = Encoding.UTF8.GetString(recvBytes);
                                    }
                                    messageRecord.I.Content = messageRecord.I.Content.Trim('\0');
                                }
                                break;
                        }
                        index += bodyLen;
                        // nrecord, not index, decides when the record ends.
                        nrecord += (3 + bodyLen);
                        if (nrecord >= this.Z)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // An empty field still counts its 3 header bytes.
                        nrecord += 3;
                        if (nrecord >= this.Z)
                        {
                            break;
                        }
                    }
                }
                messageRecord.I.Number = messageRecord.I.Number.TrimEnd(',');

                return index;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Error occurs when parsing sms message, {0}.", ex.Message));
                return index;
            }
        }

        /// <summary>
        /// Null when T0 is not a type that ELI converts to.
        /// </summary>
        internal override T0 BL
        {
            get { return messageRecord as T0; }
        }
    }

    internal class ELI
    {
        private ZALRELIN.Device.WinPhone.Serialization.MsgItemRecord messageRecord;

        private long sessionId;

        public ELI()
        {
        }

        public ZALRELIN.Device.WinPhone.Serialization.MsgItemRecord I
        {
            get
            {
                // Created on first read with SmsType Normal and Read true.
                if (messageRecord == null)
                {
                    messageRecord = new ZALRELIN.Device.WinPhone.Serialization.MsgItemRecord();
                    messageRecord.SmsType = LTP.Normal;
                    messageRecord.Read = true;
                }
                return messageRecord;
            }
        }

        public long SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
    }
}
