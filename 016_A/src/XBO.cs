using System;

namespace A
{
    internal class XBO : System.EventArgs
    {
        private bool cancel;
        private RBO item;
        internal XBO(RBO item)
        {
            this.cancel = false;
            this.item = item;

        }
        internal XBO(bool cancel, RBO item)
        {
            this.cancel = cancel;
            this.item = item;
        }
        public bool I
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        public RBO Item
        {
            get
            {
                return this.item;
            }
        }
    }
}
