/*
 * Derives from COMException, passing message and error code straight through.
 */
using System.Runtime.InteropServices;

namespace A
{
    public class MIR : COMException
    {
        public MIR(string message, int errorCode)
            : base(message, errorCode) { }
    }
}
