/*
 * Keeps one SMS or MMS message of a conversation (TM) and moves it between the local model and the
 * phone's packet protocol. The nested MM holds the fields. Its BL overloads read a device SmsNode
 * into those fields, adding attachments, and build an SmsNode from them for an add, update or
 * remove request. Sync picks the request from the item's state WY, LL sends it through the
 * manager, and the Call handlers copy device ids back once the phone answers. BeginSend posts the
 * message as a chat packet and tracks its send state in QJ. Through OnReceived, the reply
 * refreshes the fields and, for a message held in the id-0 thread, moves it into the thread the
 * phone names.
 */
using XM = A.SmsManager;
using UR = ZALRELIN.Device.Android.Connection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.Xml;
using ZALRELIN.Device;

using APW = ZALRELIN.Device.Android.Protocols.Packets;
using CT = ZALRELIN.Device;

namespace A
{
    class JM : XKQ<JM.MM>, DTP, UAP, IKQ, XJP, WRN
    {
        #region private members
        /// <summary>
        /// Owning thread. OnReceived replaces it when a message held in the id-0 thread gets its
        /// real thread from the phone.
        /// </summary>
        TM Conversation;
        /// <summary>
        /// Created by the SmsNode constructor, otherwise lazily by XG. MM.BL reads and appends to
        /// this field directly, not through XG.
        /// </summary>
        YM AttachmentList = null;
        #endregion

        #region constructors
        /// <summary>
        /// Builds an empty local message. Its id comes from the manager's shared counter,
        /// pre-incremented, and its thread id from the owner. Example: NextId 6000 gives id 6001
        /// and leaves NextId at 6001.
        /// </summary>
        internal JM(TM Owner)
        {
            this.Conversation = Owner;
            this.QT.I = (++Owner.Manager.NextId);
            this.QT.qj = Owner.NL;
        }
        internal JM(TM Owner, String Number, String Body, LTP Type)
            : this(Owner)
        {

            this.QT.DL = Number;
            this.QT.Z = Body;
            this.QT.qg = Type;
        }
        /// <summary>
        /// Wraps a message read from the phone. It keeps the device id and advances NextId only
        /// through the check below.
        /// </summary>
        internal JM(TM Thread, APW::SmsResponse.SmsNode Node)
        {
            this.Conversation = Thread;
            // Must exist before QT.BL runs, because BL appends GM attachments to this field
            // directly.
            AttachmentList = new YM(this);

            this.QT.BL(Node, this);
            // Keeps ids handed out by the first constructor above device ids. With NextId 10 and a
            // node id of 5000, NextId becomes 6000, so the next local message gets 6001. A node id
            // at or below NextId leaves it unchanged.
            if (Node.id > Thread.Manager.NextId)
            {
                Thread.Manager.NextId = Node.id + 1000;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Builds the request for the current change state and, when there is one, sends it through
        /// the manager and returns it. Null means nothing was sent: either the state needs no
        /// request, or a local-only deletion was settled at once.
        /// </summary>
        public XJN LL(CT::SyncItemCompletedHandler Handler,
            Object AsyncState)
        {
            JN Result = Sync(Handler, AsyncState);
            if (Result != null)
            {
                this.Conversation.Manager.Send(Result);
                return Result;
            }
            return null;
        }

        /// <summary>
        /// Chooses the protocol action and response handler from WY. Added pairs with Call, which
        /// copies device ids back; Modified pairs with Updated; Deleted with a device id pairs with
        /// Null. Any other state, or Integrated without the flag, returns null.
        /// </summary>
        public JN Sync(CT::SyncItemCompletedHandler Handler,
            Object AsyncState)
        {
            switch (WY)
            {
                case RKQ.Added:
                    {
                        return Sync(APW::MediaAction.add, Call, Handler, AsyncState);
                    }
                case RKQ.Modified:
                    {
                        return Sync(APW::MediaAction.update, Updated, Handler, AsyncState);
                    }
                case RKQ.Deleted:
                    {
                        // A message with id 0 has no device copy to remove. DH() is called and the
                        // handler gets an immediate Success with SRN.Delete, with no packet sent.
                        if (NL != 0)
                        {
                            return Sync(APW::MediaAction.remove, Null, Handler, AsyncState);
                        }
                        else
                        {
                            DH();
                            if (Handler != null)
                            {

                                Handler(this, new CT::SyncItemCompletedEventArgs(AsyncState
                                    , this
                                    , PRN.Success
                                    , 0
                                    , string.Empty
                                    , SRN.Delete));
                            }
                        }
                        break;
                    }
                case RKQ.Integrated:
                    {
                        // Integrated messages are deleted on the phone only when the thread's
                        // device flag is set, and with no callback. That flag (the message
                        // service's JU, a bool beside its JU methods) is taken to be
                        // DefaultApplicationIsCurrent, whether this tool is the phone's default
                        // SMS application (a guess: no file says which of SmsManager's bools).
                        if (NL != 0)
                        {
                            if (Conversation.Manager.DefaultApplicationIsCurrent)
                            {
                                return Sync(APW::MediaAction.remove, null, Handler, AsyncState);
                            }
                        }
                        break;
                    }

            }
            return null;
        }

        /// <summary>
        /// Wraps the node that MM.BL builds for state WY in an IQ set packet carrying an
        /// SmsUpdateQuery. It returns the TN request that ties the packet to the callback, handler
        /// and state; nothing is sent here.
        /// </summary>
        JN Sync(APW::MediaAction Action
            , APW::IQResponseEventHandler Callback
            , CT::SyncItemCompletedHandler Handler
            , Object AsyncState)
        {
            APW::IQPacket IQPacket = new APW::IQPacket(APW::IQPacketType.set, new APW::SmsUpdateQuery(Action, QT.BL(WY, this)));
            return new TN(this, IQPacket, Callback, Handler, AsyncState);
        }

        /// <summary>
        /// Handles the phone's answer to an add. Items with oldid 0 are skipped, and each other
        /// item gives this message its device id, so with several items the last one wins.
        /// </summary>
        void Call(Object sender, APW::IQResponseEventArgs e)
        {
            if (e.State == APW::IQResponseType.response)
            {
                Conversation.Manager.Account.AU();
                APW::SmsResponse Response = e.GetResponse<APW::SmsResponse>();
                if (Response.items == null)
                {
                    return;
                }
                foreach (APW::SmsResponse.SmsNode item in Response.items)
                {
                    if (item.oldid == 0)
                    {
                        continue;
                    }
                    NL = item.id;
                    if (item.parts != null)
                    {
                        if (item.parts.LongCount() > 0)
                        {
                            if (this.XG != null)
                            {
                                // The phone returns one part per attachment plus the SMIL part
                                // that MM.BL appends last, so ids are copied only when the counts
                                // match that shape. Example: 2 attachments and 3 parts copy
                                // parts[0] and parts[1], and parts[2] is the SMIL part. Any other
                                // count leaves attachment ids as they were.
                                if (this.XG.Count == item.parts.LongCount() - 1)
                                {
                                    for (Int32 i = 0; i < item.parts.LongCount(); i++)
                                    {
                                        if (i < this.XG.Count)
                                        {
                                            GM Attachment = (GM)this.XG[i];
                                            Attachment.NL = item.parts[i].id;
                                            Attachment.DH();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    this.DH();
                }
            }
        }

        void Updated(Object sender, APW::IQResponseEventArgs e)
        {
        }

        void Null(Object sender, APW::IQResponseEventArgs e)
        {
            Conversation.Manager.Account.AU();
        }

        /// <summary>
        /// Sends the message as a chat packet built from the number CM and body DJ.
        /// Call(MsgResponseEventArgs) later invokes the SyncCompletedHandler it finds in
        /// e.UserState.
        /// </summary>
        public XJN BeginSend(UR Sender,
          CT::SyncCompletedHandler Handler)
        {
            APW::MsgBody MsgBody = new APW::SmsMsgBody(CM, DJ);
            APW::MsgPacket Msg = new APW::MsgPacket(APW::MsgPacketType.chat, MsgBody);
            // Pending is set before sending; progress and the response then move it to
            // Sending, Sent or Fail.
            QJ = VTP.Pending;
            NJN Result = Sender.Post(Msg, Call, Handler) as NJN;
            // Progress reports from the post drive QJ to Sending through ts_OnStateChanged.
            Result.UB += ts_OnStateChanged;
            return (XJN)Result;
        }

        /// <summary>
        /// Net effect: any progress of 25 or more sets Sending, including 100 and above, while
        /// below 25 QJ keeps its value. Example: 30 passes the first test, fails the 50 test, then
        /// meets 25 and sets Sending.
        /// </summary>
        void ts_OnStateChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage < 100)
            {
                if (e.ProgressPercentage >= 50)
                {
                    QJ = VTP.Sending;
                    return;
                }
            }
            if (e.ProgressPercentage >= 25)
            {
                QJ = VTP.Sending;
            }
        }

        internal void OnReceived(APW::ReceiveSmsMsgBody Body)
        {
            if (Body.sms != null)
            {
                // Overwrites each MM field from the node and appends any attachments it carries to
                // AttachmentList.
                QT.BL(Body.sms, this);
                Int32 ID = Body.sms.threadid;
                // Id 0 is the placeholder thread NM.Call builds. The message moves to the thread
                // named by the node's threadid, which is created from the node's number, contact
                // and body when the account has none. It is not added again when that thread
                // already holds a message with the same id.
                if (Conversation.NL == 0)
                {
                    TM Thread = Conversation.Manager.Account.UQ(ID);
                    if (Thread == null)
                    {
                        Thread = Conversation.Manager.Account.Z(ID, QT.DL, Body.sms.contactid, Body.sms.name, QT.Z, QT.qh);
                    }
                    Conversation.IG.ListRemove(this);
                    if (Thread.IG.UQ(NL) == null)
                    {
                        Thread.IG.Add(this);
                    }
                    Conversation = Thread;
                }
                // Read after any move, so the event carries the new thread's number.
                String PhoneNumber = Conversation.VQ;
                // The thread's count, preview and time come from its message list and this message
                // before both items are marked with DH().
                Conversation.XJ = (Conversation.IG != null) ? Conversation.IG.Count : 0;
                Conversation.IJ = this.DJ;
                Conversation.WJ = this.WJ;
                Conversation.DH();
                this.DH();
                Conversation.Manager.RaiseMessageChanged(new YAP(Conversation, this, this.CM, PhoneNumber, this.DJ, PTP.Input));
            }
        }

        /// <summary>
        /// A notify response sets Sent and feeds its ReceiveSmsMsgBody to OnReceived, while any
        /// other response state sets Fail. The handler found in e.UserState runs in both cases.
        /// </summary>
        void Call(Object sender, APW::MsgResponseEventArgs e)
        {
            if (e.State == APW::MsgResponseType.notify)
            {
                APW::ReceiveSmsMsgBody msgObj = e.GetBody<APW::ReceiveSmsMsgBody>();
                QJ = VTP.Sent;
                OnReceived(msgObj);
            }
            else
            {
                QJ = VTP.Fail;
            }
            if (e.UserState as ZALRELIN.Device.SyncCompletedHandler != null)
            {
                ((ZALRELIN.Device.SyncCompletedHandler)e.UserState)(this, e.ToSyncCompletedEventArgs(AJ.I));
            }
        }

        /// <summary>
        /// Builds the SMIL layout text for an MMS: a Pdu root holding Header (with an empty Body)
        /// and Payload, and one MediaObject in Payload per kept attachment. Image, audio, video and
        /// text parts get a namespace attribute, and other media types become WapPart without one.
        /// MM.BL stores the result as the last part of an outgoing MMS.
        /// </summary>
        public string BuildSmil()
        {
            XmlDocument xml = new XmlDocument();

            XmlElement Header = xml.CreateElement("Pdu");


            XmlNode HNode = xml.AppendChild(Header);
            XmlElement Pdu = xml.CreateElement("Header");

            HNode.AppendChild(Pdu);
            XmlElement SMIL = xml.CreateElement("Body");
            Pdu.AppendChild(SMIL);
            XmlElement Content = xml.CreateElement("Payload");

            HNode.AppendChild(Content);

            if (this.AttachmentList != null && this.AttachmentList.Count > 0)
            {
                Int32 i = 0;
                foreach (WTP Attachment in this.AttachmentList)
                {
                    XmlElement PartInfo = null;
                    switch (Attachment.LW)
                    {
                        case MediaType.Image:
                            {
                                PartInfo = xml.CreateElement("ImagePart");
                                PartInfo.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                                break;
                            }
                        case MediaType.Audio:
                            {
                                PartInfo = xml.CreateElement("AudioPart");
                                PartInfo.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                                break;
                            }
                        case MediaType.Video:
                            {
                                PartInfo = xml.CreateElement("VideoPart");
                                PartInfo.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                                break;
                            }
                        case MediaType.Text:
                        case MediaType.TextFile:
                            {
                                // Text parts of the TextXVCard type get no element, so they are
                                // left out, but i still advances for them.
                                if (!string.Equals(Attachment.ZL, Utility.MimeTypeHelper.TextXVCard, StringComparison.OrdinalIgnoreCase))
                                {
                                    PartInfo = xml.CreateElement("TextPart");
                                    PartInfo.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                                }
                                break;
                            }
                        default:
                            PartInfo = xml.CreateElement("WapPart");
                            break;
                    }

                    if (PartInfo != null)
                    {

                        XmlElement NodeInfo = xml.CreateElement("MediaObject");

                        NodeInfo.AppendChild(PartInfo);
                        Content.AppendChild(NodeInfo);
                        NodeInfo.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                        // The src is the attachment's AL when set, else cid:a plus its list
                        // position with skipped items counted. Example: a vCard text followed by
                        // an image with no AL gives the image src cid:a1.
                        if (!string.IsNullOrEmpty(Attachment.AL))
                        {
                            PartInfo.SetAttribute("src", Attachment.AL);
                        }
                        else
                        {
                            PartInfo.SetAttribute("src", string.Format(NumberFormatInfo.InvariantInfo, "cid:a{0}", i));
                        }

                    }
                    i++;
                }
            }
            else
            {
                // With no attachments, a single text part pointing at cid:text is written.
                XmlElement PartInfoText = xml.CreateElement("TextPart");
                PartInfoText.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");

                XmlElement NodeInfoText = xml.CreateElement("MediaObject");
                NodeInfoText.SetAttribute("xmlns", "http://www.w3.org/2000/SMIL20/CR/Language");
                Content.AppendChild(NodeInfoText);
                NodeInfoText.AppendChild(PartInfoText);
                PartInfoText.SetAttribute("src", "cid:text");
            }
            return xml.OuterXml;

        }
        #endregion

        #region public properties
        public TM JU
        {
            get
            {
                return this.Conversation;
            }

        }
        /// <summary>
        /// Sync treats 0 as a message with no device copy; Call replaces the locally numbered id
        /// with the device id.
        /// </summary>
        public Int32 NL
        {
            get
            {
                return this.QT.I;
            }
            internal set
            {
                this.QT.I = value;
            }
        }

        public String CM
        {
            get
            {
                return QT.DL;
            }
            set
            {
                this.QT.DL = value;
            }
        }

        public String UM
        {
            get
            {
                return this.QT.qf;
            }
            set
            {
                QT.qf = value;
            }
        }
        public String DJ
        {
            get
            {
                return QT.Z;
            }
            set
            {
                this.QT.Z = value;
            }
        }

        public LTP LJ
        {
            get
            {
                return QT.qg;
            }
            set
            {
                this.QT.qg = value;
            }
        }
        public DateTime WJ
        {
            get
            {
                return QT.qh;
            }
            set
            {
                this.QT.qh = value;
            }
        }

        public VTP QJ
        {
            get
            {
                return this.QT.qi;
            }
            set
            {
                this.QT.qi = value;
            }
        }
        public String BJ
        {
            get
            {
                return this.QT.LL;
            }
            set
            {
                this.QT.LL = value;
            }
        }
        /// <summary>
        /// The owning thread's id, but only when that thread's JU flag from XKQ&lt;TM.AM&gt; is
        /// true; otherwise, or with no thread, 0. The cast reaches the base JU because TM also has
        /// a JU method, which NM.LL calls.
        /// </summary>
        public Int32 VJ
        {
            get
            {
                if (this.Conversation != null)
                {
                    if (((XKQ<TM.AM>)this.Conversation).JU)
                    {
                        return this.Conversation.NL;
                    }
                }
                return 0;
            }
        }
        public Boolean OJ
        {
            get
            {
                return this.QT.qk;
            }
            set
            {
                this.QT.qk = value;
            }
        }
        public Boolean PJ
        {
            get
            {
                return this.QT.ql;
            }
            set
            {
                this.QT.ql = value;
            }
        }

        #endregion

        #region DTP 成员


        /// <summary>
        /// Created on first read, so it never returns null.
        /// </summary>
        public YM XG
        {
            get
            {
                if (AttachmentList == null)
                {
                    AttachmentList = new YM(this);
                }

                return AttachmentList;
            }
        }

        QTP DTP.XG { get { return this.XG; } }

        #endregion

        #region EIQ 成员
        public class MM : NKQ
        {
            public int I;
            public String qf;
            public String Z;
            public String DL;
            public LTP qg;
            public DateTime qh;
            public VTP qi;
            public String LL;
            public Int32 qj;
            public Boolean qk;
            public Boolean ql;
            /// <summary>
            /// Copies a device node into these fields. The subject comes from the pdu when there is
            /// one, otherwise from the node, and nonzero locked and read values map to true.
            /// </summary>
            public void BL(APW::SmsResponse.SmsNode Node, JM Owner)
            {
                this.I = Node.id;
                this.Z = Node.content;
                this.qf = Node.pdu !=null ? Node.pdu.sub : Node.subject;
                this.DL = Node.number;
                this.qg = Node.smstype;
                // Plain messages convert time with FromUnixTime; the multimedia branch below overwrites it
                // with FromUnixSeconds.
                this.qh = ConvertHelper.FromUnixTime(Node.time);
                this.qi = (VTP)Node.type;
                this.LL = (Node.contactid).ToString(CultureInfo.InvariantCulture);
                this.qj = Node.threadid;
                this.qk = Node.locked == 0 ? false : true;
                this.ql = Node.read == 0 ? false : true;
                // A node with parts is an MMS: its type becomes MMS and each part becomes a GM
                // attachment on the owner.
                if (Node.parts != null)
                {
                    if (Node.parts.LongCount() > 0)
                    {
                        this.qg = LTP.MMS;
                        this.qh = ConvertHelper.FromUnixSeconds(Node.time);
                        
                        for (var i = 0; i < Node.parts.LongCount(); i++)
                        {
                            var item = Node.parts[i];
                            // Parts typed TextXVCard are skipped. The writer below gives its SMIL
                            // layout part that type, so the layout does not come back as an
                            // attachment.
                            if (!string.Equals(item.ct, Utility.MimeTypeHelper.TextXVCard, StringComparison.OrdinalIgnoreCase))
                            {

                                GM Attachment = new GM(Owner, item);
                                if (Node.pdu != null)
                                {
                                    // With a single part, that part takes the whole pdu size.
                                    if (Node.parts.LongCount() == 1)
                                    {
                                        Attachment.WW = Node.pdu.m__size;
                                    }
                                }

                                Owner.AttachmentList.ListAdd(Attachment);
                                Attachment.DH();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the node sent for a change state. Integrated and Deleted send only the id
            /// with state Remove. Added and Modified carry every field, with Add state only for
            /// Added, and the thread id comes from the owner's conversation.
            /// </summary>
            public APW::SmsResponse.SmsNode BL(RKQ State, JM Owner)
            {
                APW::SmsResponse.SmsNode SmsNode = new APW::SmsResponse.SmsNode();
                SmsNode.id = this.I;
                switch (State)
                {
                    case RKQ.Integrated:
                    case RKQ.Deleted:
                        SmsNode.state = APW::DataUpdateState.Remove;
                        break;
                    case RKQ.Added:
                    case RKQ.Modified:
                        if (State == RKQ.Added)
                        {
                            SmsNode.state = APW::DataUpdateState.Add;
                        }
                        SmsNode.subject = this.qf;
                        // An empty body is replaced by a fixed placeholder text.
                        SmsNode.content = !string.IsNullOrEmpty(this.Z) ? this.Z : "无内容";
                        SmsNode.number = this.DL;
                        SmsNode.smstype = LTP.SMS;
                        // Times go as Unix milliseconds for SMS and are overwritten as Unix
                        // seconds for MMS, matching the two conversions MM.BL uses when reading.
                        SmsNode.time = ConvertHelper.ToUnixMilliseconds(this.qh);
                        SmsNode.type = (APW::PacketSmsSendState)qi;
                        SmsNode.threadid = Owner.Conversation.NL;
                        SmsNode.locked = qk ? 1 : 0;
                        SmsNode.read = ql ? 1 : 0;
                        // Overwrites the subject set above, so a null subject goes out as an empty
                        // string.
                        SmsNode.subject = !string.IsNullOrEmpty(this.qf) ? this.qf : "";
                        List<APW::SmsResponse.part> Attachments = new List<APW::SmsResponse.part>();
                        // A subject or any attachment makes the message an MMS. The pdu size is
                        // the sum of the attachments' WW values.
                        if (!string.IsNullOrEmpty(this.qf) || (Owner.AttachmentList != null && Owner.AttachmentList.Count > 0))
                        {
                            SmsNode.smstype = LTP.MMS;
                            SmsNode.pdu = new APW::SmsResponse.pdu();
                            SmsNode.pdu.sub = this.qf;
                            SmsNode.time = ConvertHelper.ToUnixSeconds(qh);
                            // When the list is missing or empty, the placeholder text part below
                            // carries the body.
                            if (Owner.AttachmentList != null && Owner.AttachmentList.Count > 0)
                            {

                                Int32 i = 0;
                                foreach (WTP Entity in Owner.AttachmentList)
                                {
                                    GM Attachment = (GM)Entity;
                                    APW::SmsResponse.part part = Attachment.QT.BL(Attachment.WY, i);
                                    Attachments.Add(part);
                                    SmsNode.pdu.m__size += (int)Attachment.WW;
                                    i++;
                                }
                            }
                            else
                            {
                                APW::SmsResponse.part part = new APW::SmsResponse.part();
                                part.ct = "text/plain";
                                part.cl = "<null>";
                                part.cid = "a0";
                                part.text = this.Z;
                                Attachments.Add(part);
                            }
                            // The SMIL part from BuildSmil always goes last, typed TextXVCard with
                            // cid text. Example: 2 attachments give parts [part0, part1, SMIL],
                            // the shape Call expects when copying ids back.
                            APW::SmsResponse.part part1 = new APW::SmsResponse.part();
                            part1.text = Owner.BuildSmil();
                            part1.cl = part1.name = "<null>";
                            part1.cid = "text";
                            part1.ct = Utility.MimeTypeHelper.TextXVCard;
                            Attachments.Add(part1);
                            SmsNode.parts = Attachments.ToArray();
                        }
                        break;
                }
                return SmsNode;
            }
        }
        #endregion

    }
}
