/*
 * Keeps a set of completion handlers for one JN command, each stored with its own user state, and
 * fires them when the last page of the reply arrives. The constructor registers the first handler
 * through the same add method that callers use later. A handler added after the command has
 * completed is invoked asynchronously at once with the stored results. The handler set is locked,
 * and dispatch runs over a copy of it. The action given at construction is carried into every
 * completion event.
 */
namespace A
{
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class AN : JN
    {
        private object syncRoot;
        private SRN action;
        /// <summary>
        /// Keys are the handlers and values are the user state given with each one. A handler added
        /// twice is kept once, with its first state.
        /// </summary>
        private Dictionary<ZALRELIN.Device.SyncItemCompletedHandler, object> handlers;

        public AN(ZALRELIN.Device.Android.Protocols.Packets.IQPacket packet, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState, object item, SRN action) : base(packet, responseHandler, userState)
        {
            syncRoot = new object();
            handlers = new Dictionary<ZALRELIN.Device.SyncItemCompletedHandler, object>();
            this.YV(completedHandler, userState);
            base.YV = item;
            this.action = action;
        }

        protected internal override void SL(object sender, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventArgs e)
        {
            base.SL(sender, e);
            // SL is called once per page, so the completion handlers fire only on the final page,
            // after base.SL has passed that page to the response handler.
            if (e.IsLastPage)
            {
                // Every handler gets the same args, built with the command's AsyncState. The
                // per-handler state in the dictionary is used only on the late-add path below.
                this.YV(e.ToSyncItemCompletedEventArgs(base.AsyncState, base.YV, action));
            }
        }

        public void YV(ZALRELIN.Device.SyncItemCompletedHandler handler, object userState)
        {
            if (handler != null)
            {
                lock (syncRoot)
                {
                    if (!handlers.ContainsKey(handler))
                    {
                        handlers.Add(handler, userState);
                    }
                }
                // When the command has already finished, the new handler is invoked asynchronously
                // right away with the stored results and its own user state. It also stays in the
                // set.
                if (base.IsCompleted)
                {
                    handler.BeginInvoke(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(userState, base.YV, base.ZW, base.TW, WL, action), null, AJ.I);
                }
            }
        }

        /// <summary>
        /// Removing a null handler or one that was never added has no effect.
        /// </summary>
        public void YV(ZALRELIN.Device.SyncItemCompletedHandler handler)
        {
            if (handler != null)
            {
                lock (syncRoot)
                {
                    handlers.Remove(handler);
                }
            }
        }

        public void YV(ZALRELIN.Device.SyncItemCompletedEventArgs e)
        {
            Dictionary<ZALRELIN.Device.SyncItemCompletedHandler, object> snapshot;
            lock (syncRoot)
            {
                // The copy is taken under the lock and iterated outside it. Handlers therefore run
                // without the lock held and can add or remove handlers without breaking the loop.
                snapshot = new Dictionary<ZALRELIN.Device.SyncItemCompletedHandler, object>(handlers);
            }
            foreach (KeyValuePair<ZALRELIN.Device.SyncItemCompletedHandler, object> pair in snapshot)
            {
                if (pair.Key != null)
                {
                    pair.Key(this, e);
                }
            }
        }

        public SRN Action =>
            action;
    }
}
