namespace A
{
    using System;

    internal class YAB : RLK
    {
        private YEB device;
        private string name;

        public YAB(YEB device, string name, BKK callback, object state) : base(callback, state)
        {
            this.device = device;
            this.name = name;
        }

        protected override bool I(object state)
        {
            bool succeeded = false;
            using (KCB client = new KCB(this.device))
            {
                if (client.AB() && client.EB(this.name))
                {
                    ILJ message;
                    while (base.WE && (((RFB) client).EB && (client.DB(out message) && (message != null))))
                    {
                        if (string.Equals(message.GB("Type", string.Empty), "Result", StringComparison.OrdinalIgnoreCase))
                        {
                            succeeded = true;
                            break;
                        }
                        if (message.ContainsKey("Error"))
                        {
                            string error = message.GB("Error", string.Empty);
                            if (string.Equals(error, "InternalError", StringComparison.OrdinalIgnoreCase) || string.Equals(error, "ErrInternalError", StringComparison.OrdinalIgnoreCase))
                            {
                                succeeded = false;
                            }
                            OUK.I(string.Format("An error occurred in {0}: {1}", this.name, message), NUK.Error);
                            this.CB = error;
                            break;
                        }
                        if (message.ContainsKey("Progress"))
                        {
                            int progress = message.EB("Progress", 0);
                            if (progress > base.UF)
                            {
                                base.LC(progress);
                            }
                        }
                    }
                }
                return succeeded;
            }
        }
    }
}
