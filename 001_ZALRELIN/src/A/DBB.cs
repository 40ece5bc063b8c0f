/*
 * Builds request and response messages for a sync service and sends them over the session whose
 * base class LFB is given ServiceName. Every outgoing request is a JLJ wrapping a two-element
 * array: the command IGB.I(7364), followed by a dictionary whose IGB.I(8777) entry names the
 * message kind. Responses use a four-element array starting with IGB.I(9810), and all the
 * Create*Response helpers end in CreateResponse(int, string, object). The overridden I() sends the
 * version message when EB is true after the base start. The Send overloads and Request then carry
 * option, status and data messages. CreateDeviceInfo is static and only reads the device it is
 * given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace A
{
    /// <summary>
    /// 建立到 Apple 移动设备的同步会话。
    /// </summary>
    public class DBB : LFB
    {
        #region 公开常量
        /// <summary>
        /// 包含媒体资料库管理器 Sync Service 的名称。
        /// </summary>
        public static readonly string ServiceName = IGB.I(14557);
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化 <see cref="DBB"/> 类的新实例。
        /// </summary>
        /// <param name="device">指定与之建立同步会话的 iOS 设备。</param>
        public DBB(YEB device)
            : base(device, ServiceName)
        {
            // 注意: 提高超时时间，避免设备繁忙而导致无响应
            uf = 300;
        }
        #endregion

        #region 外部接口
        /// <summary>
        /// 开始同步过程。
        /// </summary>
        protected override void I()
        {
            // The base start must run first, because the EB check below decides whether any
            // message is sent.
            base.I();

            if (((RFB)this).EB)
            {
                // 开始同步
                bool success = ((RFB)this).DB(CreateVersionMessage()) && base.DB(IGB.I(7364));
                // Because of &&, base.DB(IGB.I(7364)) is skipped when sending the version message
                // fails; either failure leads to CB().
                if (!success)
                {
                    CB();
                }
            }
        }

        /// <summary>
        /// 发送同步选项
        /// </summary>
        /// <param name="options">同步选项<see cref="T:EBB"/></param>
        /// <returns>是否发送成功。</returns>
        public bool Send(EBB options)
        {
            // The description under IGB.I(9111) comes from ((RFB)this).DB.Z, the same source
            // Send(string, FBB) uses, while Send(string, string) takes uq.Z instead.
            JLJ dictionary = CreateOptionsMessage(((RFB)this).DB.Z, options);
            return ((RFB)this).DB(dictionary);
        }

        /// <summary>
        /// 发送文件
        /// </summary>
        /// <param name="path">请求的文件相对“/private/var/mobile”的路径</param>
        /// <param name="status">状态<see cref="T:FBB"/></param>
        /// <returns></returns>
        public bool Send(string path, FBB status)
        {
            JLJ dictionary = CreateStatusMessage(((RFB)this).DB.Z, path, status);
            return ((RFB)this).DB(dictionary);
        }

        /// <summary>
        /// 发送文件
        /// </summary>
        /// <param name="path">请求的文件相对“/private/var/mobile”的路径</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool Send(string path, string result)
        {
            // Argument order matters: path is stored under IGB.I(9523) and result under
            // IGB.I(9500), and each is written only when non-empty. For example, Send("a.jpg", "")
            // writes only the IGB.I(9523) entry.
            JLJ dictionary = CreateDataMessage(uq.Z, path, result);
            return ((RFB)this).DB(dictionary);
        }

        /// <summary>
        /// 响应请求:“响应来自设备的文件的请求”。
        /// </summary>
        /// <param name="file">请求的文件相对“/private/var/mobile”的路径</param>
        /// <returns></returns>
        public bool Send(string file)
        {
            // With an empty second argument only the IGB.I(9523) entry is set, so this differs
            // from Request only in which key carries the file.
            return Send(file, string.Empty);
        }

        /// <summary>
        /// 响应请求:“从设备获取文件”。
        /// </summary>
        /// <param name="file">请求的文件相对“/private/var/mobile”的路径</param>
        /// <returns></returns>
        public bool Request(string file)
        {
            // Swapping the arguments puts the file under IGB.I(9500) and leaves out IGB.I(9523),
            // since an empty value is skipped.
            return Send(string.Empty, file);
        }

        /// <summary>
        /// 加密字符串并返回编码后的结果
        /// </summary>
        /// <param name="str">被转换的字符串</param>
        /// <param name="sIv">初始化字符串</param>
        /// <returns>转换后的字符</returns>
        public static string Encrypt(string str, string sIv)
        {
            // Passes str, the fixed value IGB.I(2226) and sIv to CHB.I, then converts that result
            // with LTK.Z using UTF-8 and false.
            return LTK.Z(CHB.I(str, IGB.I(2226), sIv), Encoding.UTF8, false);
        }
        #endregion

        /// <summary>
        /// 开始同步。告诉设备主机支持的协议版本
        /// </summary>
        /// <returns></returns>
        private JLJ CreateVersionMessage()
        {
            // The supported versions are sent as doubles; the 2d literal keeps the first entry a
            // double rather than an int.
            GLJ version = new GLJ();
            version.Add(2d);
            version.Add(2.1);

            ILJ dictionary = new ILJ();
            dictionary.I(IGB.I(8777), IGB.I(8800));
            dictionary.Add(IGB.I(8811), version);

            GLJ arguments = new GLJ();
            arguments.Add(IGB.I(7364));
            arguments.Add(dictionary);
            // The finished shape is [IGB.I(7364), {IGB.I(8777): IGB.I(8800), IGB.I(8811): [2.0,
            // 2.1]}].
            return new JLJ(arguments);
        }

        /// <summary>
        /// 创建包含同步选项的消息
        /// </summary>
        /// <param name="path">设备描述</param>
        /// <param name="options">指定选项</param>
        /// <returns>包含同步选项的消息。</returns>
        private JLJ CreateOptionsMessage(string path, EBB options)
        {
            ILJ parameter = new ILJ();
            // Each key holds true only when every bit of its EBB flag is set in options. For
            // example, options == EBB.AB gives true for the first key and false for the other
            // four.
            parameter[IGB.I(8862)] = (options & EBB.AB) == EBB.AB;
            parameter[IGB.I(8911)] = (options & EBB.BB) == EBB.BB;
            parameter[IGB.I(8956)] = (options & EBB.CB) == EBB.CB;
            parameter[IGB.I(9005)] = (options & EBB.DB) == EBB.DB;
            parameter[IGB.I(9036)] = (options & EBB.EB) == EBB.EB;

            ILJ dictionary = new ILJ();
            dictionary.I(IGB.I(8777), IGB.I(9083));
            // At this point parameter always holds the five flags, so the dictionary is always
            // attached under IGB.I(9096).
            if (parameter.Count > 0)
            {
                dictionary.Add(IGB.I(9096), parameter);
            }
            dictionary.I(IGB.I(9111), path);

            GLJ arguments = new GLJ();
            arguments.Add(IGB.I(7364));
            arguments.Add(dictionary);
            return new JLJ(arguments);
        }

        /// <summary>
        /// 返回文件的操作状态。
        /// </summary>
        /// <param name="desc">设备描述。</param>
        /// <param name="path">相对媒体资料库根目录("/private/var/mobile")的文件路径。</param>
        /// <param name="status"></param>
        /// <returns>包含操作状态的字典数据。</returns>
        private JLJ CreateStatusMessage(string desc, string path, FBB status)
        {
            ILJ parameter = new ILJ();
            if (!string.IsNullOrEmpty(path))
            {
                // The path entry is added only for a non-null, non-empty path; the six flag
                // entries below are always present.
                parameter.I(IGB.I(9144), path);
            }

            parameter.Add(IGB.I(9161), (status & FBB.AB) == FBB.AB);
            parameter.Add(IGB.I(9198), (status & FBB.BB) == FBB.BB);
            // These two entries are inverted and are true when FBB.CB or FBB.DB is absent. For
            // status == FBB.AB, the six values come out true, false, true, true, false, false.
            parameter.Add(IGB.I(9237), (status & FBB.CB) != FBB.CB);
            parameter.Add(IGB.I(9280), (status & FBB.DB) != FBB.DB);
            parameter.Add(IGB.I(9327), (status & FBB.EB) == FBB.EB);
            parameter.Add(IGB.I(9372), (status & FBB.FB) == FBB.FB);

            ILJ dictionary = new ILJ();
            dictionary.I(IGB.I(8777), IGB.I(9423));
            if (parameter.Count > 0)
            {
                dictionary.Add(IGB.I(9096), parameter);
            }
            // desc is written twice: once under IGB.I(9438), and once under IGB.I(9111), the key
            // the other request messages use for their description.
            dictionary.I(IGB.I(9438), desc);
            dictionary.I(IGB.I(9111), desc);

            GLJ arguments = new GLJ();
            arguments.Add(IGB.I(7364));
            arguments.Add(dictionary);
            return new JLJ(arguments);
        }

        /// <summary>
        /// 响应消息：“响应主机的文件内容请求”。
        /// </summary>
        /// <param name="request">设备描述。</param>
        /// <param name="dataKey">分片文件夹名。</param>
        /// <param name="channelName">分片文件。</param>
        /// <returns></returns>
        private JLJ CreateDataMessage(string request, string dataKey, string channelName)
        {
            ILJ dictionary = new ILJ();
            dictionary.I(IGB.I(8777), IGB.I(9471));
            // Both optional entries are skipped when null or empty, so a call with both empty
            // sends only the message kind and the IGB.I(9111) entry.
            if (!string.IsNullOrEmpty(channelName))
            {
                dictionary.I(IGB.I(9500), channelName);
            }
            if (!string.IsNullOrEmpty(dataKey))
            {
                dictionary.I(IGB.I(9523), dataKey);
            }
            dictionary.I(IGB.I(9111), request);

            GLJ arguments = new GLJ();
            arguments.Add(IGB.I(7364));
            arguments.Add(dictionary);
            return new JLJ(arguments);
        }

        /// <summary>
        /// 创建对指定路径的错误响应。
        /// </summary>
        /// <param name="paths">出错的路径集合。</param>
        /// <param name="errorCode">错误码，为 0 时使用默认错误码。</param>
        /// <param name="errorDescription">错误描述，为空时使用默认描述。</param>
        /// <returns>包含错误信息的响应消息。</returns>
        public JLJ CreateErrorResponse(ICollection<string> paths, int errorCode, string errorDescription)
        {
            ILJ error = new ILJ();
            // An errorCode of 0 becomes -6 and an empty description becomes IGB.I(9734); any other
            // values pass through unchanged.
            error.Add(IGB.I(9668), errorCode == 0 ? -6 : errorCode);
            error.I(IGB.I(9699), string.IsNullOrEmpty(errorDescription) ? IGB.I(9734) : errorDescription);

            ILJ errors = new ILJ();
            // Every path maps to the same error dictionary instance, and an empty paths collection
            // yields an empty errors dictionary inside a response with code -13.
            foreach (string path in paths)
            {
                errors.Add(path, error);
            }
            return CreateResponse(-13, IGB.I(9785), errors);
        }

        /// <summary>
        /// 创建响应消息。
        /// </summary>
        /// <param name="code">状态码。</param>
        /// <param name="description">状态描述，为空时使用默认描述。</param>
        /// <param name="content">响应内容。</param>
        /// <returns>响应消息。</returns>
        public JLJ CreateResponse(int code, string description, object content)
        {
            GLJ arguments = new GLJ();
            // The array is [IGB.I(9810), code, description, content]. A null or empty description
            // is replaced by IGB.I(9857), the same text that CreateSuccessResponse passes
            // explicitly.
            arguments.Add(IGB.I(9810));
            arguments.Add(code);
            if (string.IsNullOrEmpty(description))
            {
                description = IGB.I(9857);
            }
            arguments.Add(description);
            arguments.Add(content);
            return new JLJ(arguments);
        }

        /// <summary>
        /// 根据操作结果创建响应消息。
        /// </summary>
        /// <param name="success">操作是否成功。</param>
        /// <returns>响应消息。</returns>
        public JLJ CreateResponse(bool success)
        {
            if (success)
            {
                // true yields code 0 with an empty dictionary as content; false yields code -1,
                // IGB.I(6523) and an empty dictionary.
                return CreateEmptyResponse();
            }
            return CreateResponse(-1, IGB.I(6523), new ILJ());
        }

        /// <summary>
        /// 创建表示成功的响应消息。
        /// </summary>
        /// <param name="content">响应内容。</param>
        /// <returns>响应消息。</returns>
        public JLJ CreateSuccessResponse(object content)
        {
            return CreateResponse(0, IGB.I(9857), content);
        }

        /// <summary>
        /// 创建内容为空的成功响应消息。
        /// </summary>
        /// <returns>响应消息。</returns>
        public JLJ CreateEmptyResponse()
        {
            return CreateSuccessResponse(new ILJ());
        }

        /// <summary>
        /// 创建描述指定设备的字典数据。
        /// </summary>
        /// <param name="device">指定的设备。</param>
        /// <returns>描述设备的字典数据。</returns>
        public static JLJ CreateDeviceInfo(YEB device)
        {
            // The same device.I.I value is stored unchanged under IGB.I(10328), and as text via
            // ToString under IGB.I(10397).
            Version version = device.I.I;
            string versionText = version.ToString();

            ILJ features = new ILJ();
            // All six feature entries are fixed to false, and the host and device entry groups
            // below each start with two empty arrays.
            features.Add(IGB.I(9910), false);
            features.Add(IGB.I(9973), false);
            features.Add(IGB.I(10030), false);
            features.Add(IGB.I(10079), false);
            features.Add(IGB.I(10150), false);
            features.Add(IGB.I(10209), false);

            ILJ hostEntries = new ILJ();
            hostEntries.Add(IGB.I(10258), new GLJ());
            hostEntries.Add(IGB.I(10283), new GLJ());

            ILJ deviceEntries = new ILJ();
            deviceEntries.Add(IGB.I(10258), new GLJ());
            deviceEntries.Add(IGB.I(10283), new GLJ());

            ILJ entries = new ILJ();
            entries.Add(IGB.I(10298), deviceEntries);
            entries.Add(IGB.I(10317), hostEntries);

            ILJ info = new ILJ();
            info.I(IGB.I(10328), device.I.I);
            info.I(IGB.I(10353), device.I.EB);
            info.I(IGB.I(10374), device.I.Z);
            info.I(IGB.I(10397), versionText);
            info.I(IGB.I(10426), device.I.CB);
            info.I(IGB.I(10451), device.I.BB);
            info.Add(IGB.I(10480), features);
            info.Add(IGB.I(10527), new ILJ());
            info.Add(IGB.I(10590), new ILJ());
            info.Add(IGB.I(10639), entries);
            info.Add(IGB.I(10692), new ILJ());
            info.Add(IGB.I(10763), new ILJ());

            string data = IGB.I(10832);
            ILJ dictionary = new ILJ();
            // The string from IGB.I(10832) must be valid Base64; otherwise
            // Convert.FromBase64String throws FormatException and no dictionary is returned.
            dictionary.Add(IGB.I(14402), Convert.FromBase64String(data));
            // DateTime.Now records the host's local time at the moment this dictionary is built.
            dictionary.Add(IGB.I(14427), DateTime.Now);
            dictionary.Add(IGB.I(7020), false);
            dictionary.Add(IGB.I(14436), info);
            // Only the major version picks the branch: 10.0 or 12.4 take the first pair of values,
            // while 9.3 takes the second.
            if (version.Major >= 10)
            {
                dictionary.I(IGB.I(14453), IGB.I(14494));
                dictionary.I(IGB.I(5097), IGB.I(14503));
            }
            else
            {
                dictionary.I(IGB.I(14453), IGB.I(14512));
                dictionary.I(IGB.I(5097), IGB.I(14521));
            }
            dictionary.Add(IGB.I(14528), device.I.DB);
            return new JLJ(dictionary);
        }
    }
}
