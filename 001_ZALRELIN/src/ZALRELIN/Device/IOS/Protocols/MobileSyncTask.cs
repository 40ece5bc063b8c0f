/*
 * Wraps mobile sync exchanges in the asynchronous task type aliased as AsyncTask. MobileSyncTask
 * holds a service, and its DL override cancels that service's sync session before the base
 * behaviour runs. MobileSyncPacketTask sends and receives binary property lists through its
 * service. BinaryNSPropertyListTask builds on it to send one request and, unless ZL is true, read
 * one response, which QL and Response return.
 */
using System;

using ZALRELIN.Serialization;
using AsyncTask = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols
{
    public delegate void MobileSyncCompletedHandler(MobileSyncTask task, NSPropertyList result, Exception error, object userState);

    public class MobileSyncTask : AsyncTask
    {
        MobileSyncService syncService;

        /// <summary>
        /// The service is not set here; until SyncService is assigned, DL skips the cancel.
        /// </summary>
        public MobileSyncTask(SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
        }

        public override void DL()
        {
            var task = syncService;
            if (task != null)
                task.CancelSession();
            base.DL();
        }

        public MobileSyncService SyncService
        {
            get
            {
                return syncService;
            }
            set
            {
                syncService = value;
            }
        }

        internal class MobileSyncPacketTask : AsyncTask
        {
            MobileSyncService syncService;

            public MobileSyncPacketTask(MobileSyncService syncService, SyncCompletedHandler completed, object userState)
                : base(completed, userState)
            {
                this.syncService = syncService;
            }

            protected bool SendPacket(NSPropertyList request)
            {
                return syncService.SendBinaryPacket(request);
            }
            protected bool ReceivePacket(out NSPropertyList response)
            {
                return syncService.ReceiveBinaryPacket(out response);
            }
            public MobileSyncService MobileSyncService
            {
                get
                {
                    return this.syncService;
                }
            }
        }

        /// <summary>
        /// Used for send and receive plist from PC only
        /// </summary>
        internal class BinaryNSPropertyListTask : MobileSyncPacketTask
        {
            NSPropertyList request, response;
            public BinaryNSPropertyListTask(MobileSyncService syncService, NSPropertyList request, SyncCompletedHandler completed, object userState)
                : base(syncService, completed, userState)
            {
                this.request = request;
            }

            public BinaryNSPropertyListTask(MobileSyncService syncService, NSArray request, SyncCompletedHandler completed, object userState)
                : base(syncService, completed, userState)
            {
                this.request = new NSPropertyList(request);
            }

            protected override bool I(object workUserState)
            {
                // A failed send skips both the receive and base.I. When ZL is true no response is
                // read and response stays null.
                bool success = SendPacket(request);
                if (success)
                {
                    if (!ZL)
                        success = ReceivePacket(out response);
                }
                // base.I runs only after the exchange succeeds, and the task fails if base.I
                // returns false.
                return success && base.I(workUserState);
            }

            public override object QL
            {
                get
                {
                    // QL returns the same object as Response, which is null until a reply has been
                    // received.
                    return response;
                }
            }

            public NSPropertyList Response
            {
                get
                {
                    return response;
                }
            }
        }
    }
}
