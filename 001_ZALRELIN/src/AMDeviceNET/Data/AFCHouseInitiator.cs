/*
 * Polls until m_ApplDevice.I.Z is false, issuing a CE command and calling QE(250) on each pass. It
 * returns true when Z turns false and false when CE fails, and it stops looping once QB is set.
 */
namespace AMDeviceNET.Data
{
    internal class AFCHouseInitiator : RLK
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="AppleDevice">The apple device currently connected</param>
        public AFCHouseInitiator(YEB AppleDevice, BKK Parent, object Key)
            : base(Parent, Key)
        {
            this.m_ApplDevice = AppleDevice;
        }

        private YEB m_ApplDevice;

        protected override bool I(object State)
        {
            bool retVal = false;
            object reply = null;
            // If QB is already set on entry, the loop is skipped and false is returned.
            while (!QB)
            {
                if (m_ApplDevice.I.Z)
                {
                    if (!CE(IGB.I(23094), TNK.None, string.Empty, false, ref reply))
                    {
                        return false;
                    }
                    QE(250);
                }
                else
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
    }
}
