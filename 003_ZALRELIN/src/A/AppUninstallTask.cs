/*
 * Wraps an ADB uninstall of one package as a JN, so AppInfo.CreateUninstallTask can return it like
 * a device request. The base gets no packet; PL builds a KW from serial, package and options,
 * starts it, forwards its progress to IW and stores it in task. When KW completes,
 * OnUninstallCompleted turns the PRN result into an IQResponseType and calls the response handler,
 * then the item handler, then base.PW. DL goes to the running task, then the base, then calls KG
 * on the app.
 */
namespace A
{
    using UR = ZALRELIN.Device.Android.Connection;
    using System.ComponentModel;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class AppUninstallTask : JN
    {
        private AppInfo app;

        private string packageName;

        private string deviceSerial;

        private WIP options;

        private XJN task;

        private IQResponseEventHandler responseHandler;

        /// <summary>
        /// Always SRN.Update; sent with every SyncItemCompletedEventArgs.
        /// </summary>
        private SRN itemKind;

        private SyncItemCompletedHandler itemHandler;

        internal AppUninstallTask(AppInfo app, string deviceSerial, string packageName, WIP options, SyncItemCompletedHandler handler, object state) : base((IQPacket)null, (IQResponseEventHandler)null, state)
        {
            this.deviceSerial = deviceSerial;
            this.packageName = packageName;
            this.options = options;
            this.app = app;
            this.itemKind = SRN.Update;
            this.itemHandler = handler;
        }

        /// <summary>
        /// The handler given here is kept for OnUninstallCompleted; the KW is returned so the
        /// caller can track it.
        /// </summary>
        public override XJN PL(UR connection, IQResponseEventHandler handler)
        {
            this.responseHandler = handler;
            KW uninstallTask = new KW(this.deviceSerial, this.packageName, this.options, new SyncCompletedHandler(this.OnUninstallCompleted), base.AsyncState);
            ((YMN)uninstallTask).PL();
            ((KMN)uninstallTask).UB += new ProgressChangedEventHandler(this.IW);
            this.task = uninstallTask;
            return uninstallTask;
        }

        /// <summary>
        /// Passes the stored task to base.BB; task is null until PL has run.
        /// </summary>
        protected override bool I(object state)
        {
            return base.BB(this.task);
        }

        public override void DL()
        {
            if (this.task != null)
            {
                this.task.DL();
            }
            base.DL();
            this.app.KG();
        }

        /// <summary>
        /// Success also calls DH on the app before any handler runs; results without their own case
        /// become error.
        /// </summary>
        private void OnUninstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            IQResponseType state;
            switch (e.Result)
            {
                case PRN.Success:
                    this.app.DH();
                    state = IQResponseType.response;
                    break;
                case PRN.Canceled:
                    state = IQResponseType.timeout;
                    break;
                case PRN.TimedOut:
                    state = IQResponseType.cancelled;
                    break;
                default:
                    state = IQResponseType.error;
                    break;
            }

            if (this.responseHandler != null)
            {
                this.responseHandler(sender, new IQResponseEventArgs(state, base.AsyncState));
            }
            if (this.itemHandler != null)
            {
                this.itemHandler(sender, new SyncItemCompletedEventArgs(e, this.itemKind));
            }
            base.PW(e);
        }
    }
}
