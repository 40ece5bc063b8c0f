using System;

namespace ZALRELIN_Device
{
    /// <summary>
    /// The other half of the partial file stream EON, which no file holds: DL, which Flush and
    /// Dispose call to hand the buffered writes on to the phone.
    /// </summary>
    partial class EON
    {
        /// <summary>
        /// With nothing buffered (a stream opened for reading, or nothing written) there is nothing
        /// to send. No file shows the native call that sent the buffer, so a buffered write fails
        /// plainly here.
        /// </summary>
        private bool DL()
        {
            if (!doPerformWrite || flushed)
            {
                return true;
            }
            throw new NotSupportedException("no file shows how EON's buffered writes reach the phone");
        }
    }
}
