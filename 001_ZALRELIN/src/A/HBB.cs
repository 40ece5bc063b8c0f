/*
 * Runs one sync pass for a device. I(object) opens an ABB connection, starts a DBB session, sends
 * the stored options, prepares work files, and then hands the session to the base class's
 * UF(session) for the data exchange. WriteWorkFiles sets the hj flag, and that value is written
 * into the IGB.I(14675) file only after the exchange succeeds, so the two steps must keep this
 * order. Work files are looked up through ha.XB and written through the returned WXJ or through
 * SXJ.
 */
using System.IO;
using System.Text;

namespace A
{
    /// <summary>
    /// 表示当前媒体资料库的同步对象
    /// </summary>
    public class HBB : MBB
    {
        /// <summary>
        /// Set once in the constructor; it is sent to the device by session.Send and then read
        /// again when hj is computed.
        /// </summary>
        private EBB options;

        /// <summary>
        /// 初始化 <see cref="HBB"/> 类的新实例。
        /// </summary>
        /// <param name="device">指定要同步的目标设备</param>
        /// <param name="handler">指定移动设备状态变化的处理程序</param>
        /// <param name="options">同步选项<see cref="EBB"/></param>
        /// <param name="done">异步操作完成时要调用的方法。此参数可为空。</param>
        /// <param name="state">用户提供的对象，它被传递给完成时调用的方法。</param>
        public HBB(YEB device, QXJ handler, EBB options, BKK done, object state)
            : base(device, handler, done, state)
        {
            this.options = options;
        }

        /// <summary>
        /// 写工作文件
        /// </summary>
        private void WriteWorkFiles()
        {
            // Nothing is written unless base.WE is true; otherwise hj keeps whatever value it
            // already had.
            if (base.WE)
            {
                // && binds tighter than ||, so hj is true when EBB.DB is set in options, or when
                // RXJ.Z returns false for both IGB.I(14604) and IGB.I(14631).
                hj = (options & EBB.DB) == EBB.DB ||
                    !RXJ.Z(ha, IGB.I(14604)) &&
                    !RXJ.Z(ha, IGB.I(14631));

                if (!hj)
                {
                    string file;
                    WXJ fileInfo;

                    file = IGB.I(6936);
                    fileInfo = ha.XB(file);
                    // Each of the three files is written only when its IB is false; a file whose
                    // IB is already true is left as it is.
                    if (!fileInfo.IB)
                    {
                        using (Stream stream = fileInfo.QB(FileOptions.RandomAccess))
                        {
                            JLJ dictionary = DBB.CreateDeviceInfo(gz);
                            NEB.I(dictionary, stream);
                        }
                    }

                    file = IGB.I(14654);
                    fileInfo = ha.XB(file);
                    if (!fileInfo.IB)
                    {
                        using (Stream stream = fileInfo.QB(FileOptions.RandomAccess))
                        {
                            // 注意:必须使用 "无 BOM" 的编码格式！
                            JLJ dictionary = base.UF();
                            dictionary.I(stream, LLJ.Xp, new UTF8Encoding(false), true, false);
                        }
                    }

                    file = IGB.I(14675);
                    fileInfo = ha.XB(file);
                    if (!fileInfo.IB)
                    {
                        using (Stream stream = fileInfo.QB(FileOptions.RandomAccess))
                        {
                            JLJ dictionary;
                            if (hj)
                            {
                                dictionary = WF();
                            }
                            else
                            {
                                dictionary = VF();
                            }
                            NEB.I(dictionary, stream);
                        }
                    }
                }
                else
                {
                    // When hj is true, the five names are passed to SXJ.Z instead of being
                    // written.
                    SXJ.Z(ha, IGB.I(14654));
                    SXJ.Z(ha, IGB.I(14675));
                    SXJ.Z(ha, IGB.I(6936));
                    SXJ.Z(ha, IGB.I(14604));
                    SXJ.Z(ha, IGB.I(14631));
                }
            }
        }

        /// <summary>
        /// 开始同步过程。
        /// </summary>
        /// <param name="ar">表示会话初始化进度的对象。</param>
        /// <returns>会话初始化成功返回 <c>True</c>，否则返回 <c>False</c>。</returns>
        protected override bool I(object ar)
        {
            bool result = false;

            ABB connection = new ABB(gz, null, AIB.I);
            // Everything below, including the log entry, is skipped when base.KE returns false,
            // and the method then returns false.
            if (base.KE(connection, 0d))
            {
                base.CE(base.XE, TNK.Be);
                using (DBB session = new DBB(gz))
                {
                    // hb is assigned before AB() runs; the using block disposes the session once
                    // the exchange returns.
                    hb = session;
                    if (session.AB())
                    {
                        // The options must be sent before WriteWorkFiles and UF(session). If AB()
                        // or the send returns false, neither runs and result stays false.
                        if (session.Send(options))
                        {
                            // 写工作文件
                            WriteWorkFiles();

                            // 开始数据交换
                            result = UF(session);
                        }
                    }
                }
                // Logged after the session is disposed, whether or not the exchange succeeded.
                string log = string.Format(IGB.I(14700), hh);
                OUK.I(log, NUK.Le);

                if (result)
                {
                    string status = IGB.I(14654);
                    // Written here only when RXJ.Z returns false for this name, using the same
                    // base.UF() dictionary and encoding as WriteWorkFiles.
                    if (!RXJ.Z(ha, status))
                    {
                        using (Stream stream = SXJ.I(ha, status, FileOptions.RandomAccess))
                        {
                            // 注意:必须使用 "无 BOM" 的编码格式！
                            JLJ dictionary = base.UF();
                            dictionary.I(stream, LLJ.Xp, new UTF8Encoding(false), true, false);
                        }
                    }

                    status = IGB.I(14675);
                    {
                        WXJ statusFile = ha.XB(status);
                        if (statusFile.IB)
                        {
                            using (Stream stream = KYJ.I(statusFile))
                            {
                                ILJ dictionary = ILJ.I(stream);
                                // Stores the hj value chosen in WriteWorkFiles under IGB.I(14751).
                                dictionary[IGB.I(14751)] = hj;
                                // Rewinding and truncating first makes the rewritten dictionary
                                // replace the old content, instead of leaving stale bytes after it
                                // when the new data is shorter.
                                stream.Position = 0;
                                stream.SetLength(0);
                                dictionary.I(stream, LLJ.Yp);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
