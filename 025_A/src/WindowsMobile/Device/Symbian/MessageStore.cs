/*
 * Reads and writes SMS or MMS messages through the adapter base, with the message type selecting
 * the connection id: 4 for Sms and 5 for Mms. SetType reopens the base session when that id
 * changes, and Load drives SpecificCallback to read each native entry into a MessageEntry. The
 * write methods fill a native message struct with recipient, body or data, status flags and time
 * before handing it to the base Write. Unmanaged memory allocated for a write is freed in finally
 * blocks, and any failure during a write is rethrown as ProcessException.
 */
namespace WindowsMobile.Device.Symbian
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;

    internal class MessageStore : AliasNetworkAdapter
    {
        private FolderHolder _holder;
        private List<MessageEntry> _messages;

        /// <summary>
        /// The base is built with id 0 so it opens nothing; SetType then opens the session for the
        /// given type.
        /// </summary>
        public MessageStore(FolderHolder holder, MessageType type)
            : base(holder.Device.ConnectionClass.Database.DeviceId, 0)
        {
            _holder = holder;
            _messages = new List<MessageEntry>();
            SetType(type);
        }

        /// <summary>
        /// Closes the native session through the base, then empties the collected messages.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messages.Clear();
        }

        /// <summary>
        /// Any type other than Sms or Mms maps to 0. Because Init acts only on a changed id,
        /// calling this again with the same type keeps the current session.
        /// </summary>
        public void SetType(MessageType type)
        {
            int connectionId = 0;
            if (type == MessageType.Sms)
            {
                connectionId = 4;
            }
            else if (type == MessageType.Mms)
            {
                connectionId = 5;
            }
            base.Init(connectionId);
        }

        /// <summary>
        /// Returns the store's own list, not a copy, and each call appends what Load reads to the
        /// messages already there. An exception is traced, and the partial list is still returned.
        /// </summary>
        public List<MessageEntry> GetMessages(int start, int range)
        {
            try
            {
                Trace.WriteLine(RSN.I(3596));
                Load(start, range);
                Trace.WriteLine(RSN.I(3681));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(RSN.I(3762) + ex.Message + RSN.I(3442));
            }
            return _messages;
        }

        /// <summary>
        /// Only Sms and Mms messages are written; any other type returns false.
        /// </summary>
        public bool Save(MessageEntry message)
        {
            if (message.Type == MessageType.Sms)
            {
                return WriteSms(message);
            }
            if (message.Type == MessageType.Mms)
            {
                return WriteMms(message);
            }
            return false;
        }

        public bool Add(MessageEntry message)
        {
            // Clears Id before the same write path that Save uses.
            message.Id = 0;
            if (message.Type == MessageType.Sms)
            {
                return WriteSms(message);
            }
            if (message.Type == MessageType.Mms)
            {
                return WriteMms(message);
            }
            return false;
        }

        /// <summary>
        /// Builds a native SMS with flag type 1, encoding 64 and priority 3, a single recipient
        /// when one is set, and the body as UTF-16.
        /// </summary>
        private bool WriteSms(MessageEntry message)
        {
            NativeSmsMessage native = new NativeSmsMessage();
            try
            {
                native.Size = Marshal.SizeOf(native);
                MessageFlags.SetType(ref native.Flags, 1);
                MessageFlags.SetEncoding(ref native.Flags, 64);
                try
                {
                    string[] recipients;
                    if (!string.IsNullOrEmpty(message.Recipient))
                    {
                        native.RecipientCount = 1;
                        recipients = new string[1];
                        recipients[0] = message.Recipient;
                        native.Recipients = NativeHelper.AllocStringArray(recipients);
                    }
                    if (!string.IsNullOrEmpty(message.Body))
                    {
                        // Length in bytes of the UTF-16 text, so "Hi" gives 4. An empty or null
                        // body is sent as zero length with a null pointer.
                        native.BodyLength = message.Body.Length * 2;
                        native.Body = Marshal.StringToCoTaskMemUni(message.Body);
                    }
                    else
                    {
                        native.BodyLength = 0;
                        native.Body = IntPtr.Zero;
                    }
                    int status = 0;
                    // The read state chooses the status first (5 or 4); Outbox, Sent, Draft and
                    // Failed then replace it with 2, 6, 7 or 12.
                    if (message.IsRead)
                    {
                        status = 5;
                    }
                    else
                    {
                        status = 4;
                    }
                    int priority = 3;
                    switch (message.Status)
                    {
                        case MessageStatus.Outbox:
                            status = 2;
                            break;
                        case MessageStatus.Sent:
                            status = 6;
                            break;
                        case MessageStatus.Draft:
                            status = 7;
                            break;
                        case MessageStatus.Failed:
                            status = 12;
                            break;
                    }
                    MessageFlags.SetStatus(ref native.Flags, status);
                    MessageFlags.SetPriority(ref native.Flags, priority);
                    // DateTime.MinValue is treated as unset and replaced by the current time.
                    if (message.Time == DateTime.MinValue)
                    {
                        NativeHelper.SetCurrentTime(ref native.Time);
                    }
                    else
                    {
                        NativeHelper.ToSystemTime(message.Time, ref native.Time);
                    }
                    // A failed native write returns false; exceptions are reported, wrapped as
                    // ProcessException.
                    bool written = Write(message, native);
                    if (!written)
                    {
                        return false;
                    }
                }
                finally
                {
                    // Frees the body and recipient memory on both the normal path and the early
                    // false return.
                    if (native.Body != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(native.Body);
                    }
                    if (native.Recipients != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(native.Recipients);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ProcessException(RSN.I(3807) + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Uses the same layout as WriteSms for flags, recipient and status, but carries the MMS
        /// bytes instead of a body and always stamps the current time, ignoring message.Time.
        /// </summary>
        private bool WriteMms(MessageEntry message)
        {
            NativeMmsMessage native = new NativeMmsMessage();
            try
            {
                native.Size = Marshal.SizeOf(native);
                MessageFlags.SetType(ref native.Flags, 1);
                MessageFlags.SetEncoding(ref native.Flags, 64);
                MessageFlags.SetPriority(ref native.Flags, 3);
                try
                {
                    string[] recipients;
                    if (!string.IsNullOrEmpty(message.Recipient))
                    {
                        native.RecipientCount = 1;
                        recipients = new string[1];
                        recipients[0] = message.Recipient;
                        native.Recipients = NativeHelper.AllocStringArray(recipients);
                    }
                    // The MMS data is copied only when MMSData holds bytes.
                    if (message.MMSData != null && message.MMSData.Length > 0)
                    {
                        native.DataLength = message.MMSData.Length;
                        native.Data = Marshal.AllocCoTaskMem(native.DataLength);
                        Marshal.Copy(message.MMSData, 0, native.Data, native.DataLength);
                    }
                    int status = 0;
                    if (message.IsRead)
                    {
                        status = 5;
                    }
                    else
                    {
                        status = 4;
                    }
                    switch (message.Status)
                    {
                        case MessageStatus.Outbox:
                            status = 2;
                            break;
                        case MessageStatus.Sent:
                            status = 6;
                            break;
                        case MessageStatus.Draft:
                            status = 7;
                            break;
                        case MessageStatus.Failed:
                            status = 12;
                            break;
                    }
                    MessageFlags.SetStatus(ref native.Flags, status);
                    NativeHelper.SetCurrentTime(ref native.Time);
                    bool written = Write(message, native);
                    if (!written)
                    {
                        return false;
                    }
                }
                finally
                {
                    if (native.Data != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(native.Data);
                    }
                    if (native.Recipients != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(native.Recipients);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ProcessException(RSN.I(3856) + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Called for each entry during Load. The connection id set by SetType decides which reader
        /// runs, and any other id reads nothing.
        /// </summary>
        protected override void SpecificCallback(NativeEntry entry, IntPtr session)
        {
            int connectionId = _connectionId;
            if (connectionId == 4)
            {
                ReadSms(entry, session);
            }
            else if (connectionId == 5)
            {
                bool read = ReadMms(entry, session);
            }
        }

        /// <summary>
        /// The nested Time struct also gets its size before the read. FreeItem runs whatever the
        /// read result, and only a successful read adds a message.
        /// </summary>
        private bool ReadSms(NativeEntry entry, IntPtr session)
        {
            NativeSmsMessage native = new NativeSmsMessage();
            native.Size = Marshal.SizeOf(native);
            native.Time.Size = Marshal.SizeOf(native.Time);
            int result = NativeMethods.ReadItem(session, ref entry, 0, 1, ref native);
            bool success = result >= 0;
            if (success)
            {
                MessageEntry message = new MessageEntry(native, entry);
                _messages.Add(message);
            }
            result = NativeMethods.FreeItem(_iNetwork, 1, ref native);
            if (result < 0)
            {
                Trace.TraceError(RSN.I(3519), MethodBase.GetCurrentMethod(), result);
            }
            return success;
        }

        /// <summary>
        /// Unlike ReadSms, only the outer size is set before the read.
        /// </summary>
        private bool ReadMms(NativeEntry entry, IntPtr session)
        {
            NativeMmsMessage native = new NativeMmsMessage();
            native.Size = Marshal.SizeOf(native);
            int result = NativeMethods.ReadItem(session, ref entry, 0, 1, ref native);
            bool success = result >= 0;
            if (success)
            {
                MessageEntry message = new MessageEntry(native, entry);
                _messages.Add(message);
            }
            result = NativeMethods.FreeItem(_iNetwork, 1, ref native);
            if (result < 0)
            {
                Trace.TraceError(RSN.I(3519), MethodBase.GetCurrentMethod(), result);
            }
            return success;
        }
    }
}
