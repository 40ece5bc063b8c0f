namespace A
{
    public class UAB : RLK
    {
        private SDB device;
        private string[] names;

        public UAB(SDB device, string[] names)
        {
            this.device = device;
            this.names = names;
        }

        protected override bool I(object state)
        {
            bool started = false;
            using (HCB client = new HCB(this.device))
            {
                if (client.AB())
                {
                    foreach (string name in this.names)
                    {
                        if (client.EB(name))
                        {
                            started = true;
                        }
                    }
                    if (started)
                    {
                        while (base.WE)
                        {
                            ILJ message;
                            if (((RFB) client).DB.Z(out message, 0x2710))
                            {
                                string command = message.GB("Command", string.Empty);
                                if (command == "RestoreDidFinish")
                                {
                                    string result = message.GB("RestoreResult", string.Empty);
                                    this.OnStatus(result);
                                }
                                else if (command == "RestoreDidStart")
                                {
                                    this.OnStatus(string.Empty);
                                }
                            }
                            base.QE(1);
                        }
                    }
                }
            }
            return started;
        }

        private void OnStatus(string result)
        {
            VAB handler = this.UF;
            if (handler != null)
            {
                handler(this, result);
            }
        }

        public event VAB UF;
    }
}
