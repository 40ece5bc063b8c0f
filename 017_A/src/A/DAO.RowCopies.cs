using System.IO;
using System.Text;
using ZALRELIN.Device;

namespace A
{
    internal sealed partial class DAO
    {
        internal partial class AJO
        {
            /// <summary>
            /// Copies the row into the message. The message table keeps its date as seconds since
            /// 1970.
            /// </summary>
            public void I(XLV message)
            {
                message.id = id;
                message.subject = subject;
                message.text = text;
                message.number = number;
                message.date = GYN.DL(date);
                message.isRead = is_read;
                message.flags = flags;
            }
        }

        internal partial class TJO
        {
            /// <summary>
            /// Fills the attachment from the piece. An inline text piece (flags 4, as MessagePiece
            /// stores one) gives its text; any other piece with data is written into the folder
            /// under the attachment's file name.
            /// </summary>
            public void I(PJO message, SLV attachment, string folder)
            {
                string inlineText = null;
                if (flags == 4 && data != null)
                {
                    inlineText = Encoding.UTF8.GetString(data);
                }
                attachment.BL(inlineText, content_loc ?? string.Empty, content_type, default(MediaType));
                attachment.id = id;
                if (inlineText == null && data != null && !string.IsNullOrEmpty(attachment.fileName))
                {
                    attachment.path = Path.Combine(folder, attachment.fileName);
                    File.WriteAllBytes(attachment.path, data);
                    attachment.fileSize = data.Length;
                }
            }
        }
    }
}
