/*
 * Declares the messaging contracts: message flags, a conversation that can be marked read and can
 * send, a single message, and an editable message collection. A conversation exposes its messages
 * through Items, an IMessageCollection, and Send returns the new message while handing back its
 * operation separately.
 */
using System;
using System.Collections;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    [Flags]
    public enum MessageFlags
    {
        /// <summary>
        /// Read and Seen share the value 2, so a flag test cannot tell them apart, and ToString may
        /// show either name.
        /// </summary>
        None = 0,
        Read = 2,
        Seen = 2,
        Locked = 8,
        Draft = 16,
        Failed = 32,
    }

    public interface IConversation : IDeviceItem, IEditable, IRemoteItem
    {
        IDeviceOperation MarkAsRead(ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        /// <summary>
        /// Send returns the message directly and gives the running operation through the out
        /// parameter, instead of returning the operation as the other methods do.
        /// </summary>
        IMessage Send(string address, string body, MessageType type, ZALRELIN.Device.SyncCompletedHandler completed, out IDeviceOperation operation);
        int MessageCount
        {
            get;
        }
        int UnreadCount
        {
            get;
        }
        bool IsRead
        {
            get;
        }
        string Snippet
        {
            get;
        }
        DateTime Date
        {
            get;
        }
        string[] Addresses
        {
            get;
        }
        string Identifier
        {
            get;
        }
        Recipient[] Recipients
        {
            get;
        }
        IMessageCollection Items
        {
            get;
        }
    }

    public interface IMessage : IMessageItem, IDeviceItem, IEditable, IRemoteItem
    {
        IMessageContent Content
        {
            get;
        }
    }

    public interface IMessageCollection : ICollection, IItemCollection, IEnumerable, IChangeNotifier, IRefreshable, ILoadable
    {
        /// <summary>
        /// Add builds a message from a type, an address and a body; messages can be removed by
        /// reference, by index or all at once with Clear.
        /// </summary>
        IMessage Add(MessageType type, string address, string body);
        IMessage Find(int id);
        void Clear();
        bool Remove(IMessage message);
        void RemoveAt(int index);
        IMessage this[int index]
        {
            get;
        }
    }
}
