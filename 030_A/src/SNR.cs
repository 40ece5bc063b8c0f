/*
 * Dispose and the finalizer both call the overridable OL, passing true and false respectively.
 */
using System;

namespace A
{
    public class SNR : IDisposable
    {
        ~SNR()
        {
            this.OL(false);
        }

        public void Dispose()
        {
            this.OL(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OL(bool disposing) { }
    }
}
