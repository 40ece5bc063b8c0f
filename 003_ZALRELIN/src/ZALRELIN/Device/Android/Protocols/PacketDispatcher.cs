/*
 * Routes incoming XML packets to handlers keyed by XPath expressions. Register and Unregister
 * change the shared dictionary while holding a lock on it. Dispatch queues the packet on the
 * thread pool and returns before any handler runs. DispatchCore then runs on a pool thread,
 * collects every handler whose XPath finds a node, and calls each one in turn, so one packet can
 * reach several handlers.
 */
namespace ZALRELIN.Device.Android.Protocols
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// 按XPath将收到的数据包分发给已注册的处理方法
    /// </summary>
    public class PacketDispatcher
    {
        /// <summary>
        /// Maps each XPath to a single handler, so registering the same XPath again replaces the
        /// earlier handler.
        /// </summary>
        Dictionary<string, PacketReceivedHandler> handlers;

        /// <summary>
        /// 初始化数据包分发器的实例
        /// </summary>
        public PacketDispatcher()
        {
            handlers = new Dictionary<string, PacketReceivedHandler>();
        }

        /// <summary>
        /// 注册处理方法，已存在的同名XPath将被替换
        /// </summary>
        /// <param name="xpath">XPath</param>
        /// <param name="handler">处理方法</param>
        public void Register(string xpath, PacketReceivedHandler handler)
        {
            lock (handlers)
            {
                if (handlers.ContainsKey(xpath))
                {
                    handlers.Remove(xpath);
                }
                handlers.Add(xpath, handler);
            }
        }

        /// <summary>
        /// 注销处理方法
        /// </summary>
        /// <param name="xpath">XPath</param>
        public bool Unregister(string xpath)
        {
            lock (handlers)
            {
                return handlers.Remove(xpath);
            }
        }

        /// <summary>
        /// 在线程池中分发数据包
        /// </summary>
        /// <param name="packet">数据包</param>
        public void Dispatch(XmlElement packet)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(DispatchCore), packet);
        }

        private void DispatchCore(object state)
        {
            XmlElement packet = state as XmlElement;
            // Matches are copied out under the lock and called after it is released, so handlers
            // run without holding it and other threads can register or unregister in the meantime.
            List<PacketReceivedHandler> matched = new List<PacketReceivedHandler>();
            lock (handlers)
            {
                XmlDocument document = packet.OwnerDocument;
                foreach (KeyValuePair<string, PacketReceivedHandler> pair in handlers)
                {
                    // The XPath is tested against the whole owner document, not just the packet
                    // element, so a match anywhere in that document selects the handler.
                    if (document.SelectSingleNode(pair.Key) != null)
                    {
                        matched.Add(pair.Value);
                    }
                }
            }
            foreach (PacketReceivedHandler handler in matched)
            {
                try
                {
                    handler(this, packet);
                }
                catch (Exception ex)
                {
                    // Only the message is traced and the exception is swallowed, so the remaining
                    // matched handlers still run.
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// 获取是否已注册指定的XPath
        /// </summary>
        /// <param name="xpath">XPath</param>
        public bool Contains(string xpath)
        {
            return handlers.ContainsKey(xpath);
        }
    }
}
