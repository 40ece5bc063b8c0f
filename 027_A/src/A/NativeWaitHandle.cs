/*
 * Wraps an existing operating-system handle in a WaitHandle so it can be waited on through the
 * standard WaitOne calls. The SafeWaitHandle is created with ownsHandle true, so disposing this
 * object releases the handle.
 */
namespace A
{
    using Microsoft.CSharp;
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Threading;

    public class NativeWaitHandle : WaitHandle
    {
        public NativeWaitHandle(IntPtr handle)
        {
            this.SafeWaitHandle = new SafeWaitHandle(handle, true);
        }

        public bool Wait()
        {
            return base.WaitOne();
        }

        public bool Wait(int millisecondsTimeout)
        {
            // Passes false for exitContext; a timeout of 0 tests the handle without blocking, and
            // -1 waits indefinitely.
            return base.WaitOne(millisecondsTimeout, false);
        }

        public bool Delay()
        {
            return this.Delay(-1);
        }

        public bool Delay(int millisecondsTimeout)
        {
            // Blocks the calling thread for a fixed 500 ms and then reports true.
            Thread.Sleep(500);
            return true;
        }

        public int State
        {
            get
            {
                this.Wait(0);
                throw new InvalidOperationException(WFN.I(28));
            }
        }
    }
}
