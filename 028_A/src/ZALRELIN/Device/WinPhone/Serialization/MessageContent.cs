/*
 * MessageContent wraps the array of thread records. Each MsgThreadRecord carries its thread-level
 * fields and an Items array of MsgItemRecord, which MessageThreadList.DoRefresh turns into
 * MessageItem objects. MessageItem keeps a MsgItemRecord as its buffer, so changes made to a
 * message are written into these records.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class MessageContent
    {
        public MsgThreadRecord[] Threads;
    }

    internal class MsgThreadRecord : A.NKQ
    {
        public int Id;
        public int MessageCount;
        public int UnReadCount;
        public bool AllRead;
        
        public string Snippet;
        public DateTime Time;
        
        public string[] Numbers;
        public string DisplayName;

        public MsgItemRecord[] Items;
    }

    internal class MsgItemRecord : A.NKQ
    {
        public int Id;

        public string Content;
        public string Number;

        public A.LTP SmsType;

        public DateTime Time;

        public A.VTP SendState;

        public string ContactId;

        /// <summary>
        /// The MessageItem constructors that build a new record fill this field from the owning
        /// thread's ItemId.
        /// </summary>
        public int ThreadId;

        public bool Locked;
        public bool Read;

        public SmsAttachmentRecord[] Attachments;
    }

    internal class SmsAttachmentRecord : FileMediaRecord
    {
        public long Id;
        public string Type;
    }
}
