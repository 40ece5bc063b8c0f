namespace A
{
    using System;

    internal class WAB : RLK
    {
        private YEB device;
        private string name;
        private KCB client;
        private bool needsRecovery;
        private string statusPath;

        public WAB(YEB device, string name, BKK callback, object state) : base(callback, state)
        {
            this.device = device;
            this.name = name;
            this.needsRecovery = false;
            this.statusPath = CHB.I("Will retry receive reply for ", name, " seconds...");
        }

        protected override bool I(object state)
        {
            bool succeeded = false;
            using (KCB kcb = this.client = new KCB(this.device))
            {
                if (kcb.AB())
                {
                    if (this.device.I.GB(this.statusPath))
                    {
                        this.device.I.afk(this.statusPath);
                    }
                    succeeded = this.SendRequest();
                    if (!succeeded && this.needsRecovery)
                    {
                        if (this.SendRecovery())
                        {
                            this.needsRecovery = false;
                            succeeded = this.SendRequest();
                        }
                    }
                }
                return succeeded;
            }
        }

        private bool SendRecovery()
        {
            bool succeeded = false;
            if (this.client != null)
            {
                if (base.WE && ((RFB) this.client).EB)
                {
                    if (this.client.GB(this.name))
                    {
                        succeeded = this.ReadReplies();
                    }
                }
            }
            return succeeded;
        }

        private bool SendRequest()
        {
            bool succeeded = false;
            if (this.client != null)
            {
                if (base.WE && ((RFB) this.client).EB)
                {
                    if (this.client.FB(this.name))
                    {
                        succeeded = this.ReadReplies();
                    }
                }
            }
            return succeeded;
        }

        private bool ReadReplies()
        {
            bool succeeded = true;
            ILJ message;
            while ((base.WE && ((RFB) this.client).EB) && (this.client.DB(out message) && (message != null)))
            {
                if (message.ContainsKey("Progress"))
                {
                    int progress = message.EB("Progress", 0);
                    if (progress > base.UF)
                    {
                        if (!this.needsRecovery)
                        {
                            base.LC(progress);
                        }
                    }
                }
                else
                {
                    if (string.Equals(message.GB("Type", string.Empty), "Result", StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    if (message.ContainsKey("Error"))
                    {
                        succeeded = false;
                        string error = message.I("Error");
                        if (!error.ToLower().Contains("internal error"))
                        {
                            this.CB = error;
                            string detail = message.Z("DetailedError", string.Empty);
                            if (!string.IsNullOrEmpty(detail))
                            {
                                this.CB = TGB.I(this.CB, detail);
                            }
                            base.QC = message.EB("ErrorCode", -1);
                            OUK.I(string.Format("An error occurred: {0}", message), NUK.Error);
                            break;
                        }
                        this.needsRecovery = true;
                        break;
                    }
                }
            }
            return succeeded;
        }

        public string UF =>
            this.statusPath;
    }
}
