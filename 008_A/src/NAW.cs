/*
 * Base for the dispose pattern: Dispose and the finalizer both call the virtual I, passing true or
 * false. Dispose also suppresses the finalizer, so cleanup runs once. IsAlive always returns 0.
 */
using System;
using Syromex.COM;
namespace A
{
    public class NAW : IDisposable, IComObjectAlive, AJW
    {
        public NAW()
        {
        }
        ~NAW()
        {
            this.I(false);
        }
        public void Dispose()
        {
            this.I(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void I(bool disposing)
        {
        }

        public int IsAlive()
        {
            return 0;
        }
    }
}
