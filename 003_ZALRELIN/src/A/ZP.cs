using XM = A.SmsManager;
namespace A {
    using System.Diagnostics;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class ZP : YMN {
        private XM device;
        private string packageName = null;
        private string targetPackage;
        /// <summary>
        /// Set once a set request is sent, so later replies no longer overwrite
        /// DefaultSmsApplication, which keeps the value seen before the change.
        /// </summary>
        private bool changed = false;

        public ZP(XM device, string targetPackage, SyncCompletedHandler callback, object state) : base(callback, state) {
            this.device = device;
            this.targetPackage = targetPackage;
            if (string.IsNullOrEmpty(targetPackage)) {
                // A null or empty target falls back to a fixed package name.
                this.targetPackage = "com.symbian.smart.connect.res";
            }
        }

        protected override bool I(object argument) {
            bool done = true;

            if ((int)this.device.Device.AW.IS >= 9) {
                done = false;
                while (base.KB && !done) {
                    var response = this.device.Device.Client.Query(
                        new IQPacket(IQPacketType.get, new MediaIQQuery("com.max2.smsapp", MediaAction.smsapp)), OnSmsAppResponse, AJ.I);
                    if (base.BB(response)) {
                        // done becomes true once the reported package equals the target.
                        done = this.targetPackage == this.packageName;
                        if (done == false) {
                            this.changed = true;
                            var timer = Stopwatch.StartNew();
                            response = this.device.Device.Client.Query(
                                new IQPacket(
                                    IQPacketType.set, new AppInfoQuery(MediaAction.smsapp, this.targetPackage)), (IQResponseEventHandler)null, AJ.I);
                            bool failed = !base.WB("ElapsTimer", default(IAN), this.targetPackage);
                            if (failed) {
                                ((KMN)this).DL();
                            }
                            base.BB(response);
                            // When a set round took under 250 ms, TB(250) is called before the
                            // next check.
                            if (timer.ElapsedMilliseconds < 250) {
                                base.TB(250);
                            }
                        }
                    }
                    else {
                        // A query that BB rejects ends the loop with done still false.
                        break;
                    }
                }
            }
            return done;
        }

        private void OnSmsAppResponse(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                var response = e.GetResponse<InstallAppResponse>();
                this.packageName = response.item.packagename;
                if (!changed) {
                    this.device.DefaultSmsApplication = this.packageName;
                }
            }
        }

        public string YV {
            get { return this.packageName; }
        }
    }
}
