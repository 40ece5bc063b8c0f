/*
 * WCX is a base class for the dispose pattern: Dispose calls EL(true) and suppresses finalization,
 * while the finalizer calls EL(false). Subclasses override EL to release what they hold. Its
 * InitializeLifetimeService returns null, so a remoted instance gets no lease expiry.
 */
using System;

namespace A
{
    public class WCX : MarshalByRefObject, IDisposable
    {
        #region 构造函数

        public WCX() { }

        ~WCX()
        {
            EL(false);
        }

        #endregion 构造函数

        #region IDisposable 成员

        public void Dispose()
        {
            EL(true);
            // Suppressing finalization keeps EL(false) from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable 成员

        #region 方法

        /// <summary>
        /// Does nothing by default; disposing is true only when called from Dispose, not from the
        /// finalizer.
        /// </summary>
        protected virtual void EL(Boolean disposing) { }

        #endregion 方法

        #region 覆盖

        public override Object InitializeLifetimeService()
        {
            return null;
        }

        #endregion 覆盖

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public Int32 BW()
        {
            return 0;
        }
    }
}
