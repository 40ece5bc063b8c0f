/*
 * Wraps the outcome of one IQ request for callbacks. It holds either a bare state, such as timeout
 * or cancelled, or a received XML packet parsed as an IQResponsePacket whose IQ type sets the
 * state. From that state and the packet's error fields it builds an Exception, maps to
 * SyncCompletedState for the completion arguments, and answers paging questions through the parsed
 * response. GetResponse re-parses the same XML into an IQResponse subtype the caller chooses.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;
    using System.Collections;
    using System.Xml;
    using ZALRELIN.Device;
    using SyncCompletedState = A.PRN;

    /// <summary>
    /// IQ响应事件参数
    /// </summary>
    public class IQResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Parsed form of responsePacket; it is null when the args were built from a state alone,
        /// and every accessor below then reports no error details and no paging.
        /// </summary>
        IQResponsePacket responseIq = null;

        XmlElement responsePacket = null;
        IQResponseType state = IQResponseType.response;
        object userState = null;
        ICollection pageitems;


        /// <summary>
        /// 初始化响应事件参数的实例
        /// </summary>
        /// <param name="state">响应类型</param>
        public IQResponseEventArgs(IQResponseType state, object userState)
        {
            this.state = state;
            this.userState = userState;
        }

        /// <summary>
        /// 初始化响应事件参数的实例
        /// </summary>
        /// <param name="packet">包</param>
        public IQResponseEventArgs(XmlElement packet, object userState)
        {
            this.responsePacket = packet;
            this.userState = userState;
            if (packet != null)
            {
                // This first parse uses GetIQResponse only to get the IQ type and error fields;
                // typed content comes later through GetResponse.
                this.responseIq = new IQResponsePacket(packet, typeof(GetIQResponse));
                this.state = this.responseIq.IQType;
            }
            else
            {
                // A null packet is reported as an error with no code or text.
                this.state = IQResponseType.error;
            }
        }

        /// <summary>
        /// 获取响应
        /// </summary>
        public T GetResponse<T>() where T : IQResponse
        {
            // Each call parses the stored XML again with the requested type and replaces
            // responseIq, so later reads of ErrorCode, ErrorText and paging come from this newest
            // parse.
            responseIq = new IQResponsePacket(responsePacket, typeof(T));
            return ((T)(responseIq.Response));
        }

        /// <summary>
        /// 获取包元素
        /// </summary>
        public XmlElement ResponseXml
        {
            get
            {
                return responsePacket;
            }
        }
        /// <summary>
        /// 获取异常信息
        /// </summary>
        public Exception Exception
        {
            get
            {
                if (this.state != IQResponseType.response)
                {
                    switch (this.state)
                    {
                        case IQResponseType.error:
                            // An error with a parsed packet carries that packet's code and text;
                            // without one, it breaks out to the generic unknown-error exception
                            // below.
                            if (responseIq != null)
                            {
                                return new ResponseErrorException(responseIq.ErrorCode, responseIq.ErrorText);
                            }
                            else
                            {
                                break;
                            }
                        case IQResponseType.timeout:
                            return new IQTimeoutException();
                    }
                    // Reached for cancelled, for any other non-response state, and for an error
                    // without a parsed packet.
                    return new ResponseErrorException(0, Strings.GetString("iq.error.unknown"));
                }
                else
                {
                    // Only the response state counts as success.
                    return null;
                }
            }
        }


        /// <summary>
        /// 获取错误代码
        /// </summary>
        public int ErrorCode
        {
            get { return responseIq != null ? responseIq.ErrorCode : 0; }
        }
        /// <summary>
        /// 错误说明
        /// </summary>
        public string ErrorText
        {
            get { return responseIq != null ? responseIq.ErrorText : string.Empty; }
            set
            {
                // Setting the text has no effect when there is no parsed packet.
                if (responseIq != null)
                    responseIq.ErrorText = value;
            }
        }

        /// <summary>
        /// 转换到操作完成事件参数
        /// </summary>
        /// <param name="userState">用户定义对象</param>
        public SyncCompletedEventArgs ToSyncCompletedEventArgs(object userState)
        {
            // Uses SharedSyncObject.Instance as the synchronization object.
            return ToSyncCompletedEventArgs(userState, SharedSyncObject.Instance);
        }
        /// <summary>
        /// 转换到操作完成事件参数
        /// </summary>
        /// <param name="userState">用户定义对象</param>
        /// <param name="syncObject">同步锁对象</param>
        public SyncCompletedEventArgs ToSyncCompletedEventArgs(object userState, object syncObject)
        {
            SyncCompletedState state = SyncCompletedState.Unknown;
            // response maps to Successful, cancelled to Canceled, timeout to TimedOut and error to
            // Failed; any other state stays Unknown.
            switch (State)
            {
                case IQResponseType.response:
                    state = SyncCompletedState.Successful;
                    break;
                case IQResponseType.cancelled:
                    state = SyncCompletedState.Canceled;
                    break;
                case IQResponseType.timeout:
                    state = SyncCompletedState.TimedOut;
                    break;
                case IQResponseType.error:
                    state = SyncCompletedState.Failed;
                    break;
            }
            int errorCode = 0;
            string errorText = string.Empty;
            // Code and text come from the parsed packet whenever one exists, whatever the state;
            // without a packet they are 0 and empty.
            if (responseIq != null)
            {
                errorCode = responseIq.ErrorCode;
                errorText = responseIq.ErrorText;
            }
            return new SyncCompletedEventArgs(userState, syncObject, state, errorCode, errorText, null);
        }
        /// <summary>
        /// 转换到操作完成事件参数
        /// </summary>
        /// <param name="userState">用户定义对象</param>
        /// <param name="syncObject">同步锁对象</param>
        /// <param name="action">操作类型</param>
        public SyncItemCompletedEventArgs ToSyncItemCompletedEventArgs(object userState, object syncObject, A.SRN action)
        {
            // Uses the same state mapping as ToSyncCompletedEventArgs and passes the action
            // through to the item arguments.
            SyncCompletedState state = SyncCompletedState.Unknown;
            switch (State)
            {
                case IQResponseType.response:
                    state = SyncCompletedState.Successful;
                    break;
                case IQResponseType.cancelled:
                    state = SyncCompletedState.Canceled;
                    break;
                case IQResponseType.timeout:
                    state = SyncCompletedState.TimedOut;
                    break;
                case IQResponseType.error:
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
            return new SyncItemCompletedEventArgs(userState, syncObject, state, errorCode, errorText, action);
        }

        /// <summary>
        /// 获取用户定义对象
        /// </summary>
        public object UserState
        {
            get { return userState; }
        }

        /// <summary>
        /// 获取当前是否为第一页
        /// </summary>
        public bool IsFirstPage
        {
            // Reports true when there is no parsed response, so a result without paging reads as
            // both the first and the last page.
            get { return responseIq != null && responseIq.Response != null ? responseIq.Response.IsFirstPage : true; }
        }

        /// <summary>
        /// 获取当前是否为最后一页
        /// </summary>
        public bool IsLastPage
        {
            // Reports true when nothing was parsed, which ends any page-by-page loop after this
            // result.
            get { return responseIq == null || responseIq.Response == null || responseIq.Response.IsLastPage; }
        }

        /// <summary>
        /// 获取响应状态
        /// </summary>
        public IQResponseType State
        {
            get { return state; }
            // The state can be changed from inside the assembly after construction; Exception and
            // both conversions read the current value.
            internal set { state = value; }
        }

        /// <summary>
        /// 获取包结构
        /// </summary>
        public IQResponsePacket ResponsePacket
        {
            get { return responseIq; }
        }
        /// <summary>
        /// 获取或设置同步数据集页项
        /// </summary>
        internal ICollection PageItems
        {
            // This class never fills the page items itself; they are only stored here from inside
            // the assembly.
            get
            {
                return pageitems;
            }
            set
            {
                pageitems = value;
            }
        }
    }
}
