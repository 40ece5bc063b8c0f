/*
 * Carries one incoming message packet to callbacks, mirroring the IQ response arguments for the
 * message channel. When built from XML, it parses a MsgResponsePacket with the base MsgBody type
 * and takes its state from the packet's Msg attribute. When built from a state alone, it has no
 * packet. Exception and ToSyncCompletedEventArgs derive their results from that state and the
 * packet's error fields, and GetBody re-parses the XML into a chosen body type.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;
    using System.Xml;
    using ZALRELIN.Device;
    using SyncCompletedState = A.PRN;

    /// <summary>
    /// Msg响应事件参数
    /// </summary>
    public class MsgResponseEventArgs : EventArgs
    {
        MsgResponsePacket responseIq = null;

        XmlElement responsePacket = null;
        /// <summary>
        /// notify takes the place of success throughout this class.
        /// </summary>
        MsgResponseType state = MsgResponseType.notify;
        object userState = null;


        /// <summary>
        /// 初始化响应事件参数的实例
        /// </summary>
        /// <param name="state">响应类型</param>
        public MsgResponseEventArgs(MsgResponseType state, object userState)
        {
            this.state = state;
            this.userState = userState;
        }

        /// <summary>
        /// 初始化响应事件参数的实例
        /// </summary>
        /// <param name="packet">包</param>
        public MsgResponseEventArgs(XmlElement packet, object userState)
        {
            this.responsePacket = packet;
            this.userState = userState;
            if (packet != null)
            {
                // This first parse uses the base MsgBody type; a derived body type needs GetBody.
                this.responseIq = new MsgResponsePacket(packet, typeof(MsgBody));
                this.state = this.responseIq.MsgType;
            }
            else
            {
                // A missing packet is treated as an error with no code or text.
                this.state = MsgResponseType.error;
            }
        }

        /// <summary>
        /// 获取消息体
        /// </summary>
        public T GetBody<T>() where T : MsgBody
        {
            // The stored XML is parsed again with T on each call and the result is not kept, so
            // responseIq still holds the first parse.
            MsgResponsePacket packet = new MsgResponsePacket(responsePacket, typeof(T));

            // Body is null when the message is not a notify or has no body element, and the cast
            // then yields null.
            return ((T)(object)(packet.Body));
        }

        /// <summary>
        /// 获取异常信息
        /// </summary>
        public Exception Exception
        {
            get
            {
                if (this.state != MsgResponseType.notify)
                {
                    switch (this.state)
                    {
                        case MsgResponseType.error:
                            // An error with a parsed packet reports that packet's code and text;
                            // without one, it breaks out to the unknown-error exception below.
                            if (responseIq != null)
                            {
                                return new ResponseErrorException(responseIq.ErrorCode, responseIq.ErrorText);
                            }
                            else
                            {
                                break;
                            }
                        case MsgResponseType.timeout:
                            return new IQTimeoutException();
                    }
                    // Cancelled, any other non-notify state, and an error without a packet all end
                    // here.
                    return new ResponseErrorException(0, Strings.GetString("iq.error.unknown"));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 转换到操作完成事件参数
        /// </summary>
        /// <param name="userState">用户定义对象</param>
        public SyncCompletedEventArgs ToSyncCompletedEventArgs(object userState)
        {
            SyncCompletedState state = SyncCompletedState.Unknown;
            // notify maps to Successful, cancelled to Canceled, timeout to TimedOut and error to
            // Failed; any other state stays Unknown.
            switch (State)
            {
                case MsgResponseType.notify:
                    state = SyncCompletedState.Successful;
                    break;
                case MsgResponseType.cancelled:
                    state = SyncCompletedState.Canceled;
                    break;
                case MsgResponseType.timeout:
                    state = SyncCompletedState.TimedOut;
                    break;
                case MsgResponseType.error:
                    state = SyncCompletedState.Failed;
                    break;
            }
            int errorCode = 0;
            string errorText = string.Empty;
            if (responseIq != null)
            {
                errorCode = responseIq.ErrorCode;
                errorText = responseIq.ErrorText;
            }
            // Unlike the IQ version, this passes no synchronization object.
            return new SyncCompletedEventArgs(userState, null, state, errorCode, errorText, null);
        }

        /// <summary>
        /// 获取用户定义对象
        /// </summary>
        public object UserState
        {
            get { return userState; }
        }

        /// <summary>
        /// 获取响应状态
        /// </summary>
        public MsgResponseType State
        {
            get { return state; }
        }

        /// <summary>
        /// 获取包结构
        /// </summary>
        public MsgResponsePacket ResponsePacket
        {
            get { return responseIq; }
        }
    }
}
