using System;
using A;
using TranslationObject = A.NKQ;
using SmsType = A.LTP;
using SmsSendState = A.VTP;
using DeviceMedium = A.QNP;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// One message read from messages.db. ThreadId groups messages into conversations.
    /// </summary>
    public class SmsRecord : TranslationObject
    {
        #region Properties        
        /// <summary>
        /// Holds the _id of the row in the messages table.
        /// </summary>
        public int Id;
        public string Subject;
        /// <summary>
        /// Empty when the message has attachments, because the body text is moved into Subject.
        /// </summary>
        public string Content;
        public string Number;
        public SmsType SmsType;
        public DateTime Time;
        public SmsSendState SendState;
        public string ContactId;
        public int ThreadId;
        /// <summary>
        /// Represent attachements of SMSMessage, use empty array to initialize it can avoid null reference issue.
        /// </summary>
        public BB10SmsAttachRecord[] Attachments = new BB10SmsAttachRecord[0];
        /// <summary>
        /// Indicate whether the message has been locked.
        /// </summary>
        public bool Locked;

        /// <summary>
        /// Set only for messages in folder 1; other folders leave it false.
        /// </summary>
        public bool Read;

        #endregion

        #region Overriden Functions
        public override string ToString()
        {
            return string.Format("Content:{0},Id:{1},AttachCount:{2}", Content, Id, Attachments.Length);
        }
        #endregion
    }

    /// <summary>
    /// Define some extra properties for device documents.
    /// Mainly uesd flag to indicate whether stores on phone or SD card
    /// </summary>
    public class BB10SmsAttachRecord : TranslationObject
    {
        #region Properties

        /// <summary>
        /// Use this as file ID
        /// </summary>
        public long Id;

        public string Type;

        public string FileName;

        /// <summary>
        /// Stored without the leading dot.
        /// </summary>
        public string Extension;

        /// <summary>
        /// Either a file under SmsAttach or the backup file itself. Records without a Path are
        /// never returned by the converter.
        /// </summary>
        public string Path;

        public string MimeType;

        public byte[] Thumbnail;

        public string Title;

        public MediaType MediaType;

        /// <summary>
        /// Size in bytes, taken from the file length.
        /// </summary>
        public long Size;

        public DateTime AddedTime;

        public DateTime ModifiedTime;

        /// <summary>
        /// Indicate which store medium the file stored to
        /// </summary>
        public DeviceMedium StoreMedium;

        #endregion

    }
}
