/*
 * Extends ASW for an item built from a ZSW with no album, so its Owner is null. The DAP properties
 * read back 0 or an empty string, and their setters discard the value.
 */
using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;

namespace A
{
    class TSW : ASW, DAP, IXVONO, WNP
    {
        public TSW(ZSW source)
            : base(source, null)
        {
        }

        #region DAP 成员

        /// <summary>
        /// The setter has no effect; the getter returns 0 every time.
        /// </summary>
        public double FN
        {
            get { return 0; }
            set
            {
            }
        }

        #endregion

        #region DAP 成员

        public string LI
        {
            get { return string.Empty; }
            set
            {
            }
        }

        #endregion

        #region DAP 成员
        public string WI
        {
            get { return string.Empty; }
            set
            {
            }
        }

        #endregion

        #region DAP 成员

        public string QI
        {
            get { return string.Empty; }
            set
            {
            }
        }

        #endregion

        #region DAP 成员

        public int BI
        {
            get { return 0; }
            set
            {

            }
        }

        #endregion
    }
}
