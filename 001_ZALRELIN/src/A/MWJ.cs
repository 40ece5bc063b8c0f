using System;

namespace A
{
    /// <summary>
    /// The disposable base of 001's backup database (AMDeviceNET.BackupFilesDatabase): Dispose
    /// runs the release step TB(true) once; the finalizer runs TB(false). Written from its one
    /// caller, which overrides TB and calls the base.
    /// </summary>
    public abstract class MWJ : IDisposable
    {
        private bool disposed;

        ~MWJ()
        {
            TB(false);
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                TB(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void TB(bool isDisposing)
        {
        }
    }
}
