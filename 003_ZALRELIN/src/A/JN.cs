/*
 * Represents one query command. It holds a packet, an optional response callback, a progress
 * source and a weight, and sends the packet over a connection through PL. Replies reach either a
 * handler supplied by the caller, which is what YN passes, or SL, which forwards them to the
 * callback. Completion and progress from the request are passed on to the YMN base. Subclasses
 * override SL to act on replies and XL to supply the packet later.
 */
namespace A
{
    using UR = ZALRELIN.Device.Android.Connection;
    using DM = ZALRELIN.Device.Android.Protocols.Packets.IQuerySyncResult;
    using System.ComponentModel;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class JN : YMN
    {
        protected UR jp;
        protected IQPacket jq;
        private IQResponseEventHandler responseCallback;
        private VJP progress;
        /// <summary>
        /// YN uses this weight to share overall progress across its commands. The default is 100,
        /// and only the weighted constructor changes it.
        /// </summary>
        internal int jt = 100;
        /// <summary>The item this command is about (AN and its item tasks set it).</summary>
        private object item;

        public JN(IQPacket packet, IQResponseEventHandler responseHandler, VJP progress, SyncCompletedHandler completedHandler, object userState, int weight) : base(completedHandler, userState)
        {
            jq = packet;
            responseCallback = responseHandler;
            this.progress = progress;
            jt = weight;
        }

        public JN(IQPacket packet, IQResponseEventHandler responseHandler, SyncCompletedHandler completedHandler, object userState) : base(completedHandler, userState)
        {
            jq = packet;
            responseCallback = responseHandler;
        }

        public JN(IQPacket packet, IQResponseEventHandler responseHandler, object userState)
        {
            responseCallback = responseHandler;
            jq = packet;
            base.y = userState;
        }

        public JN(IQPacket packet, SyncCompletedHandler completedHandler, object userState) : base(completedHandler, userState)
        {
            jq = packet;
        }

        public object YV
        {
            get { return item; }
            set { item = value; }
        }

        public XJN PL(UR connection) =>
            this.PL(connection, KZ.I);

        /// <summary>
        /// A non-null responseHandler replaces SL entirely, so that handler must call SL itself, as
        /// YN.OnTaskResponse does, or subclass reactions never run.
        /// </summary>
        public virtual XJN PL(UR connection, IQResponseEventHandler responseHandler)
        {
            base.CB = MJN.P;
            jp = connection;
            DM request;
            if (responseHandler != null)
            {
                // Reads XL instead of jq so that a subclass such as GN can build the packet on
                // first use.
                request = connection.Query(this.XL, responseHandler, progress, new SyncCompletedHandler(OnCompleted), base.y);
            }
            else
            {
                request = connection.Query(this.XL, new IQResponseEventHandler(this.SL), progress, new SyncCompletedHandler(OnCompleted), base.y);
            }
            ((NJN) request).UB += new ProgressChangedEventHandler(this.IW);
            return request;
        }

        /// <summary>
        /// Sends the command again only when PL has already set a connection and CB equals MJN.I.
        /// The resend always uses SL, even if PL was given another handler. Otherwise it returns
        /// true.
        /// </summary>
        protected override bool I(object state)
        {
            if (jp != null)
            {
                if (base.CB == MJN.I)
                {
                    DM request = jp.Query(this.XL, new IQResponseEventHandler(this.SL), progress, new SyncCompletedHandler(OnCompleted), base.y);
                    ((NJN) request).UB += new ProgressChangedEventHandler(this.IW);
                    return base.BB(request);
                }
            }
            return true;
        }

        protected internal virtual void SL(object sender, IQResponseEventArgs e)
        {
            if (responseCallback != null)
            {
                responseCallback(sender, e);
            }
        }

        protected void IW(object sender, ProgressChangedEventArgs e)
        {
            base.IW(e);
        }

        private void OnCompleted(object sender, SyncCompletedEventArgs e)
        {
            base.PW(e);
        }

        public virtual ZALRELIN.Device.Android.Protocols.Packets.IQPacket XL =>
            jq;
    }
}
