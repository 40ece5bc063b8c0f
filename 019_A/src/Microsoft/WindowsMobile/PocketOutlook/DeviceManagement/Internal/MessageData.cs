/*
 * Hold the public fields of a message, of a conversation summary and of each recipient, with no
 * logic beyond default values.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class MessageData : DeviceItemData
    {
        public int id;
        public int threadId;
        public string address;
        public string body;
        public string subject;
        public MessageType type;
        public DateTime date;
        public MessageStatus status;
        public bool read;
        public bool seen;
    }

    public class ConversationData : DeviceItemData
    {
        public int id;
        public int messageCount;
        public int unreadCount;
        public DateTime date;
        public bool read;
        public Recipient[] recipients;
        public string snippet;
        public MessageStatus status;
        /// <summary>
        /// addresses starts as an empty array, so it is never null unless null is assigned, while
        /// recipients starts null.
        /// </summary>
        public string[] addresses = new string[0];
    }

    /// <summary>
    /// Being a struct, a default Recipient has null Address and Name and a ContactId of 0.
    /// </summary>
    public struct Recipient
    {
        public string Address;
        public int ContactId;
        public string Name;
    }
}
