namespace A
{
    using System;

    internal class XAB : RLK
    {
        private YEB device;
        private string name;

        public XAB(YEB device, string name, BKK callback, object state) : base(callback, state)
        {
            this.device = device;
            this.name = name;
        }

        protected override bool I(object state)
        {
            bool succeeded = false;
            using (KCB client = new KCB(this.device))
            {
                if (client.AB() && client.DB(this.name))
                {
                    ILJ message;
                    while (base.WE && (((RFB) client).EB && (client.DB(out message) && (message != null))))
                    {
                        if (message.ContainsKey("Progress"))
                        {
                            int progress = message.EB("Progress", 0);
                            if (progress > base.UF)
                            {
                                base.LC(progress);
                            }
                        }
                        else
                        {
                            if (string.Equals(message.GB("Type", string.Empty), "Result", StringComparison.OrdinalIgnoreCase))
                            {
                                succeeded = true;
                                break;
                            }
                            if (message.ContainsKey("Error"))
                            {
                                this.CB = message.I("Error");
                                string detail = message.Z("DetailedError", string.Empty);
                                if (!string.IsNullOrEmpty(detail))
                                {
                                    this.CB = TGB.I(this.CB, detail);
                                }
                                base.QC = message.EB("ErrorCode", -1);
                                OUK.I(string.Format("An error occurred in {0}: {1}", this.name, message), NUK.Error);
                                break;
                            }
                        }
                    }
                }
                return succeeded;
            }
        }
    }
}
