/*
 * Carries the outcome of a message send to event handlers: the conversation, the message, the
 * address and body that were sent, an error text and a SendResult.
 */
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public class MessageEventArgs : EventArgs
    {
        private IConversation _conversation;
        private IMessage _message;
        private string _address;
        private string _body;
        private string _errorMessage;
        private SendResult _result;

        /// <summary>
        /// Stores every argument as given, with no null checks, so handlers must expect null
        /// conversation, message or error text.
        /// </summary>
        public MessageEventArgs(IConversation conversation, IMessage message, string address, string body, string errorMessage, SendResult result)
        {
            _conversation = conversation;
            _message = message;
            _address = address;
            _body = body;
            _errorMessage = errorMessage;
            _result = result;
        }

        public IConversation Conversation
        {
            get { return _conversation; }
        }

        public IMessage Message
        {
            get { return _message; }
        }

        public string Address
        {
            get { return _address; }
        }

        public string Body
        {
            get { return _body; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>
        /// Result and ErrorMessage come from separate constructor arguments, and nothing here ties
        /// one to the other.
        /// </summary>
        public SendResult Result
        {
            get { return _result; }
        }
    }
}
