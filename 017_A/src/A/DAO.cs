/*
 * Reads a SQLite message database at a given path through a SQLiteHelper and turns its rows into
 * the program's message and attachment objects. Nested classes mirror table rows (msg_group,
 * msg_pieces, group_member, madrid_attachment, madrid_chat) and query results, and the string
 * constants hold SQL over those tables. Private query methods fetch typed row lists, and public
 * methods convert them: LL maps message rows to XLV objects, and WL maps a message's parts to SLV
 * objects and marks the message as MMS when parts exist. Custom scalar SQLite functions are
 * declared as nested classes, and the static constructor passes two of them to ZKQ.I. The helper
 * belongs to the instance and is released through Dispose or the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;
using ZALRELIN.Device;

namespace A
{
    internal sealed partial class DAO : RJO, IDisposable
    {
        /// <summary>
        /// ANY and RECEIVED share the value 0, so a stored 0 matches both and converting 0 back to
        /// a name may give either one; DELIVERED (33) is also what the read SQL function returns
        /// when called with no argument.
        /// </summary>
        public enum MessageFlags : int
        {
            ANY = 0,
            RECEIVED = 0,
            SENT = 2,
            ERROR = 3,
            UNKNOWN = 5,
            DELIVERED = 33,
            DRAFT = 35,
            DELETED = 16387,
        }

        private System.Version iosVersion;
        private string databasePath;
        private SQLiteHelper database;

        /// <summary>
        /// True only when a file exists at databasePath; it checks that the file is present, not
        /// that it is a valid SQLite database, and it does not use the helper.
        /// </summary>
        public bool I
        {
            get
            {
                return System.IO.File.Exists(databasePath);
            }
        }

        /// <summary>
        /// Row shape for msg_group, the table that chatListSql lists chats from.
        /// </summary>
        [XmlRoot("msg_group")]
        internal class MessageGroup
        {
            public int ROWID;
            public int type;
            public int newest_message;
            public int unread_count;
            public int hash;

            /// <summary>
            /// Builds a key from the last four characters of each number: entries longer than four
            /// characters contribute only their tail, shorter ones are used whole, and the UTF-8
            /// bytes of the joined text are hashed. Example: {"13800138000", "10086"} gives "8000"
            /// + "0086" = "80000086". Order matters, so the same numbers in another order usually
            /// hash differently. Null or empty input returns 0.
            /// </summary>
            private int ComputeHash(string[] numbers)
            {
                if (numbers == null || numbers.Length <= 0)
                {
                    return 0;
                }

                StringBuilder builder = new StringBuilder();
                foreach (string number in numbers)
                {
                    if (number.Length > 4)
                    {
                        builder.Append(number.Substring(number.Length - 4));
                    }
                    else
                    {
                        builder.Append(number);
                    }
                }

                return ComputeHash(Encoding.UTF8.GetBytes(builder.ToString()));
            }

            /// <summary>
            /// FNV-1a: start from the 32-bit offset basis 2166136261 (written as its signed value),
            /// XOR in each byte, then multiply by the FNV prime 16777619. The running value is a
            /// long and is not cut to 32 bits on each step, but with unchecked wrap-around (the C#
            /// default) its low 32 bits match 32-bit arithmetic, and the final cast keeps exactly
            /// those. Null or empty data returns 0.
            /// </summary>
            private int ComputeHash(byte[] data)
            {
                if (data == null || data.Length <= 0)
                {
                    return 0;
                }

                long hashValue = -2128831035L;
                for (int index = 0; index < data.Length; index++)
                {
                    hashValue = 16777619L * (hashValue ^ data[index]);
                }

                return (int) hashValue;
            }
        }

        /// <summary>
        /// Row shape for msg_pieces, the per-message parts that piecesSql selects by message_id.
        /// </summary>
        [XmlRoot("msg_pieces")]
        internal class MessagePiece
        {
            public int ROWID;
            public int message_id;
            public byte[] data;
            public int part_id;
            public int preview_part;
            public string content_type;
            public int height;
            public int version;
            public int flags;
            public string content_id;
            public string content_loc;
            public byte[] headers;

            /// <summary>
            /// Starts a new part in the same message and part slot as other: only message_id and
            /// part_id are copied, preview_part takes other's part_id, content_type is set to empty
            /// and version to 1, and ROWID, data, flags and the remaining fields keep their
            /// defaults.
            /// </summary>
            public MessagePiece(MessagePiece other)
            {
                message_id = other.message_id;
                part_id = other.part_id;
                preview_part = other.part_id;
                content_type = string.Empty;
                version = 1;
            }

            /// <summary>
            /// Builds a part from source, taking ROWID from its QT attachment's id and message_id
            /// from source.JU.NL.
            /// </summary>
            public MessagePiece(SJO source)
            {
                SLV attachment = source.QT;

                this.ROWID = attachment.id;
                message_id = source.JU.NL;
                content_loc = attachment.fileName;
                content_type = source.ZL;

                // A non-negative PartIndex sets part_id and a one-based content_id string, e.g.
                // index 0 gives part_id 0 and content_id "1"; a negative index leaves part_id at 0
                // and content_id null.
                int index = source.PartIndex;
                if (index >= 0)
                {
                    part_id = index;
                    content_id = (index + 1).ToString();
                }

                // With no content type, or with a vCard media type, the part gets flags 4 and, if
                // the attachment has text, that text's UTF-8 bytes as data; other parts keep flags
                // 0 and null data.
                if (string.IsNullOrEmpty(source.ZL) || source.LW == MediaType.vCard)
                {
                    flags = 4;
                    if (!string.IsNullOrEmpty(attachment.text))
                    {
                        data = System.Text.Encoding.UTF8.GetBytes(attachment.text);
                    }
                }

                // Set after both branches, so every part built here has version 1 and preview_part
                // -1.
                version = 1;
                preview_part = -1;
            }
        }

        /// <summary>
        /// 会话人
        /// </summary>
        [XmlRoot("group_member")]
        internal class GroupMember
        {
            public int ROWID;
            /// <summary>
            /// Links the member to a msg_group row; groupMemberSql and the chat-list join both
            /// match on it.
            /// </summary>
            public int group_id;
            public string address;
            public string country;
        }

        /// <summary>
        /// Exposed to SQL as read(x): returns x converted to int, or 33 (DELIVERED) when no
        /// argument arrives.
        /// </summary>
        [SQLiteFunctionAttribute(Arguments = 1, Name = "read", FuncType = FunctionType.Scalar)]
        private class ReadFunction : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args.Length < 1)
                {
                    return (int) MessageFlags.DELIVERED;
                }

                return System.Convert.ToInt32(args[0]);
            }
        }

        /// <summary>
        /// Exposed to SQL as delete_attachment_path(x): returns x as a string, or an empty string
        /// when no argument arrives.
        /// </summary>
        [SQLiteFunctionAttribute(Arguments = 1, Name = "delete_attachment_path", FuncType = FunctionType.Scalar)]
        private class DeleteAttachmentPathFunction : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args.Length < 1)
                {
                    return string.Empty;
                }

                return System.Convert.ToString(args[0]);
            }
        }

        [SQLiteFunctionAttribute(Arguments = 2, Name = "before_delete_attachment_path", FuncType = FunctionType.Scalar)]
        private class BeforeDeleteAttachmentPathFunction : SQLiteFunction
        {
            /// <summary>
            /// Returns true only when the first argument converts to a positive int and the second
            /// has non-empty text. For example, (5, "a.jpg") gives true, while (0, "a.jpg") and (5,
            /// "") give false. A non-numeric id throws inside the try and also gives false, as does
            /// a null second argument, whose ToString call throws. Fewer than two arguments also
            /// give false.
            /// </summary>
            public override object Invoke(object[] args)
            {
                bool result = true;
                if (args.Length < 2)
                {
                    return false;
                }

                try
                {
                    int id = System.Convert.ToInt32(args[0]);
                    if (string.IsNullOrEmpty(args[1].ToString()) || id <= 0)
                    {
                        result = false;
                    }
                }
                catch
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Attachment row shape; is_incoming and message_id tie the file to its message, and the
        /// date fields are longs like those in AttachmentRecord.
        /// </summary>
        [XmlRoot("madrid_attachment")]
        internal class MadridAttachment
        {
            public int ROWID;
            public string attachment_guid;
            public long created_date;
            public long start_date;
            public string filename;
            public string uti_type;
            public string mime_type;
            public int transfer_state;
            public bool is_incoming;
            public int message_id;
        }

        /// <summary>
        /// 会话
        /// </summary>
        [XmlRoot("madrid_chat")]
        internal class MadridChat
        {
            public int ROWID;
            public string address;
            public long date;
            public string text;
            public int flags;
            public int replace;
            public string svc_center;
            public int group_id;
            public int association_id;
            public int height;
            public int UIFlags;
            public int version;
            public string subject;
            public string country;
            public byte[] headers;
            public byte[] recipients;
            public bool read;
        }

        /// <summary>
        /// One row of the chat list; its field names match the column aliases in chatListSql (id,
        /// msgcount, unread_count, lastmsgid, text, date, number).
        /// </summary>
        internal class ChatSummary
        {
            public int id;
            public int msgcount;
            public int unread_count;
            public int lastmsgid;
            public string number;
            public string text;
            public long date;
        }

        internal partial class AJO
        {
            /// <summary>
            /// Field names match the aliases in messageListSql and chatMessagesSql, with is_read
            /// taken from message.read and number from message.address.
            /// </summary>
            public int id;
            public string subject;
            public string text;
            public string number;
            public long date;
            public bool is_read;
            public int flags;
        }

        internal partial class TJO
        {
            /// <summary>
            /// Mirrors MessagePiece's columns, but uses id in place of ROWID, has no message_id and
            /// types content_id as an int rather than a string.
            /// </summary>
            public int id;
            public byte[] data;
            public int part_id;
            public int preview_part;
            public int height;
            public int version;
            public int flags;
            public string content_type;
            public int content_id;
            public string content_loc;
            public byte[] headers;
        }

        private static readonly string[] checkQueries = {"select count(*) from message", "PRAGMA database_list;"};

        private static readonly string[] countQueries = {"select count(*) from message"};

        /// <summary>
        /// Looks in sqlite_master for any of six table names; DISTINCT removes duplicate rows.
        /// </summary>
        private static readonly string[] tableQueries =
        {
            "SELECT DISTINCT id, name FROM sqlite_master WHERE (name='chat' OR name='message' OR name='attachment' OR name='handle' OR name='chat_message_join' OR name='chat_handle_join')"
        };

        private static readonly string[] rowIdQueries =
        {
            "select * from message where ROWID=@msg_id",
            "select max(ROWID) as ROWID from message",
            "select max(ROWID) as ROWID from message",
            "select record_id as ROWID from sqlite_sequence where name='message'"
        };

        private const string countSql = "select count(*) from message";

        /// <summary>
        /// Per chat, addresses are joined with ';' from group_member, and message stats are grouped
        /// by group_id: total count, unread count (read == 0) and max ROWID. Since max is the only
        /// min/max aggregate, SQLite takes text, subject and date from that newest row. Chats with
        /// no messages get NULL stats from the left joins and sort last under date desc.
        /// </summary>
        private const string chatListSql =
            "select chat.ROWID as id, chat_msg_stat.msgcount as msgcount, chat_msg_stat.unread_count as unread_count,chat_msg_stat.lastmsgid as lastmsgid, chat_msg_stat.text as text, chat_msg_stat.subject as subject, chat_msg_stat.date as date, handle.address as number from msg_group as chat left outer join (select group_id, group_concat(address, ';') as address from group_member group by group_id) as handle on chat.ROWID=handle.group_id left outer join (select msg.group_id as chat_id, count(msg.ROWID) as msgcount, count(case when msg.read == 0 then 1 else NULL end) as unread_count, max(msg.ROWID) as lastmsgid, msg.text as text, msg.subject as subject, msg.date as date from message as msg group by msg.group_id) as chat_msg_stat on chat.ROWID=chat_msg_stat.chat_id order by date desc, id desc";

        private const string messageListSql =
            "select message.ROWID as id, message.subject, message.text, message.date,  message.address as number, message.read as is_read, message.flags from message left outer join (select group_id, group_concat(address, ';') as address from group_member group by group_id) as handle on message.group_id=handle.group_id ";

        private const string chatMessagesSql =
            "select message.ROWID as id, message.subject, message.text, message.date,  message.address as number, message.read as is_read, message.flags from message left outer join (select group_id, group_concat(address, ';') as address from group_member group by group_id) as handle on message.group_id=handle.group_id  where message.group_id=@chat_id";

        /// <summary>
        /// Only the numbered parts (content_id not null) of one message, ordered by content_id.
        /// </summary>
        private const string piecesSql =
            "select * from msg_pieces where message_id=@msg_id and content_id is not null order by content_id";

        /// <summary>
        /// Matches on both the group and the exact address text, so an empty result means that
        /// address is not in the group.
        /// </summary>
        private const string groupMemberSql =
            "select * from group_member where group_id=@group_id and address=@address";

        /// <summary>
        /// Runs once, before the first DAO is created or a static member is used, and passes
        /// ReadFunction and DeleteAttachmentPathFunction to ZKQ.I.
        /// </summary>
        static DAO()
        {
            ZKQ.I(typeof(ReadFunction));
            ZKQ.I(typeof(DeleteAttachmentPathFunction));
        }

        /// <summary>
        /// Stores the version and path and builds the helper for that path; the file's existence is
        /// not checked here (see I).
        /// </summary>
        public DAO(System.Version version, string path)
        {
            iosVersion = version;
            databasePath = path;
            database = new SQLiteHelper(databasePath);
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~DAO()
        {
            BL(false);
        }

        public void Dispose()
        {
            // BL runs before SuppressFinalize, so the helper is released and the finalizer will
            // not call BL again.
            BL(true);
            System.GC.SuppressFinalize(this);
        }

        public void BL(bool disposing)
        {
            // Disposes the helper whatever disposing is set to; Dispose and the finalizer both go
            // through here.
            database.Dispose();
        }

        /// <summary>
        /// 是否存在会话人
        /// </summary>
        /// <returns></returns>
        private IList<GroupMember> FindGroupMembers(int groupId, string address)
        {
            // Looks up members by group id and address; the query text and both parameter names
            // come from OHO.I lookups, and the rows are read as GroupMember objects.
            return database.ExecuteList<GroupMember>(OHO.I(19392),
                new SQLiteParameter[] { new SQLiteParameter(OHO.I(19538), (object) groupId), new SQLiteParameter(OHO.I(19557), (object) address) });
        }

        /// <summary>
        /// 获取会话
        /// </summary>
        /// <returns></returns>
        private IList<ChatSummary> GetChats()
        {
            // All chats as ChatSummary rows, using SQL text from OHO.I.
            return database.ExecuteList<ChatSummary>(OHO.I(19574));
        }

        /// <summary>
        /// 获取短信
        /// </summary>
        /// <returns></returns>
        private IList<AJO> GetMessages()
        {
            // Every message as AJO rows, with no parameters.
            return database.ExecuteList<AJO>(OHO.I(21152));
        }

        /// <summary>
        /// 获取会话短信
        /// </summary>
        /// <returns></returns>
        private IList<AJO> GetChatMessages(int chatId)
        {
            // Messages of one chat, binding chatId to the parameter named by OHO.I(22452).
            return database.ExecuteList<AJO>(OHO.I(21770),
                new SQLiteParameter[] { new SQLiteParameter(OHO.I(22452), (object) chatId) });
        }

        /// <summary>
        /// 获取附件
        /// </summary>
        /// <returns></returns>
        private IList<TJO> GetPieces(int messageId)
        {
            // Parts of one message as TJO rows; WL treats a null result the same as an empty one.
            return database.ExecuteList<TJO>(OHO.I(22469),
                new SQLiteParameter[] { new SQLiteParameter(OHO.I(22663), (object) messageId) });
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <returns></returns>
        public int Z()
        {
            // Single integer result of the count query, run with an empty parameter array rather
            // than null.
            return database.ExecuteInt(OHO.I(19335), new SQLiteParameter[0]);
        }

        /// <summary>
        /// 获取短信列表
        /// </summary>
        /// <returns></returns>
        public IList<XLV> LL()
        {
            List<XLV> messages = new List<XLV>();
            foreach (AJO row in GetMessages())
            {
                XLV message = new XLV();
                row.I(message);
                messages.Add(message);
            }

            return messages;
        }

        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <returns></returns>
        public IList<SLV> WL(PJO message, string folder)
        {
            List<SLV> attachments = new List<SLV>();
            // Parts are looked up by the message's NL value.
            IList<TJO> pieces = GetPieces(message.NL);
            if (pieces != null)
            {
                // message.LJ is set to LTP.MMS only when at least one part exists, so the caller's
                // message object changes as a side effect; null or zero parts leave it unchanged
                // and return an empty list.
                if (pieces.Count > 0)
                {
                    message.LJ = LTP.MMS;
                    foreach (TJO piece in pieces)
                    {
                        // Each part fills a fresh SLV through piece.I, which receives the message
                        // and the folder path.
                        SLV attachment = new SLV();
                        piece.I(message, attachment, folder);
                        attachments.Add(attachment);
                    }
                }
            }

            return attachments;
        }

        public IList<string> QL()
        {
            // Returns null rather than a list, so callers must check for null.
            return null;
        }
    }
}
