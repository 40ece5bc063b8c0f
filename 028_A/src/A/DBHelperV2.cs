using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Base for item helpers; LL returns a task that is built with a false flag and is never
    /// started here.
    /// </summary>
    internal abstract class DWI<TItem> : XKQ<TItem> where TItem : class, ICloneable, new()
    {
        public DWI()
        {
        }

        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
        {
            return new VJN(false, handler, state);
        }
    }

    internal class WWI : TMP
    {
        private RQI device;

        private object syncRoot = new object();

        public WWI(RQI device)
        {
            this.device = device;
        }

        public void FL()
        {
        }

        /// <summary>
        /// Write truncates or creates the file and lets others read it while it is open; an unknown
        /// mode returns null rather than throwing.
        /// </summary>
        public Stream QL(string path, AKN mode, FileOptions options)
        {
            switch (mode)
            {
                case AKN.Read:
                    return File.OpenRead(path);
                case AKN.Create:
                    return File.Create(path);
                case AKN.Write:
                    return File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                default:
                    return null;
            }
        }

        public HMP KL
        {
            get { return new LWI(); }
        }

        /// <summary>
        /// Both transfer methods start the task with PL before returning it.
        /// </summary>
        public XJN Z(string path, GDN item, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            var x = IDN.I((KDN)XDN.BW(path), item, handler, state);
            x.PL();
            return x;
        }

        public XJN I(string path, KDN target, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            var x = IDN.I(target, HDN.BW(path), handler, state);
            x.PL();

            return x;
        }


        private class LWI : HMP
        {
            /// <summary>
            /// Combines only when both parts are present; one null part returns the other, and both
            /// null returns an empty string.
            /// </summary>
            public string I(string first, string second)
            {
                if (null != first && null != second)
                {
                    return Path.Combine(first, second);
                }
                else if (null != first)
                {
                    return first;
                }
                else if (null != second)
                {
                    return second;
                }
                else
                {
                    return string.Empty;
                }
            }

            public char Z
            {
                get { return Path.DirectorySeparatorChar; }
            }
        }
    }
}
