using System;

namespace A
{
    internal class WBO : SAP, IJP
    {
        #region private fields
        private long id;
        private string name;

        #endregion


        #region Constructors
        public WBO(long id, string name)
        {
            this.id = id;
            this.name = name;

        }
        #endregion
        #region IMediaCollection member

        public string DW
        {
            get
            {
                return this.name;
            }
        }
        
        public long NL
        {
            get
            {
                return this.id;
            }
        }
        #endregion
    }
}
