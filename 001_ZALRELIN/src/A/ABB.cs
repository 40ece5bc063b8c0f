namespace A
{
    internal class ABB : RLK
    {
        private YEB device;

        public ABB(YEB device, BKK callback, object state) : base(callback, state)
        {
            this.device = device;
        }

        protected override bool I(object state)
        {
            bool succeeded = false;
            object value = null;
            while (!base.QB)
            {
                bool failed = false;
                bool available = this.device.I.CB;
                if (!available)
                {
                    succeeded = true;
                    break;
                }
                if (available)
                {
                    failed = !base.CE("com.apple.device.fpsqa.iphone.deviceid", TNK.I, string.Empty, false, ref value);
                    if (!failed)
                    {
                        string identifier = UHB.I(value);
                        if (!string.IsNullOrEmpty(identifier))
                        {
                            succeeded = base.KE(new BBB(this.device, identifier, string.Empty, null, AIB.I));
                            if (succeeded)
                            {
                                break;
                            }
                            continue;
                        }
                    }
                    return false;
                }
            }
            return succeeded;
        }
    }
}
