/*
 * A YMN subclass that carries caller data and an optional typed completion callback. Every
 * constructor stores its data in the base field y, the private data field or both. All
 * constructors except the one that takes a JJN type also set Succeeded from allowDispose. Some
 * constructors also store a URL in bf or a type in bc. When the base class calls IL, the
 * SyncItemCompletedHandler, if any, runs first with SRN.None, and then base IL runs. QL returns
 * only the private data field.
 */
using System;
using ZALRELIN.Device;


namespace A
{
    public class SyncItem : YMN
    {
        #region 成员
        private object data;
        private SyncItemCompletedHandler syncItemCompleted;
        #endregion 成员

        /// <summary>
        /// 
        /// </summary>
        /// <param name="allowDispose">
        /// <para>同步类是否运行执行自动销毁(Dispose)</para></param>
        /// <param name="data">用户自定义数据</param>
        public SyncItem(bool allowDispose, object data)
        {
            this.data = data;
            Succeeded = allowDispose;
            // The same data goes into both the private field behind QL and the base field y.
            this.y = data;
        }


        public SyncItem(bool allowDispose, SyncCompletedHandler completed, object data)
            : base(completed, data)
        {
            // This overload writes data only to y, so QL returns null for items built this way.
            Succeeded = allowDispose;
            this.y = data;
        }


        public SyncItem(bool allowDispose, SyncItemCompletedHandler completed, object data)
        {
            // The typed handler is kept only here, and data goes only to y, so QL is null here
            // too.
            this.syncItemCompleted = completed;
            Succeeded = allowDispose;
            this.y = data;
        }
        #region 构造函数
        public SyncItem(bool allowDispose, string url, SyncCompletedHandler syncCompleted, object data)
            : base(syncCompleted, data)
        {
            this.data = data;
            Succeeded = allowDispose;
            // The URL is stored in the base field bf.
            this.bf = url;
        }

        public SyncItem(JJN type, object data, string url, SyncCompletedHandler syncCompleted, object userData)
            : base(syncCompleted, userData)
        {
            // Here data is the item payload behind QL, and userData is a separate value passed to
            // the base constructor.
            this.bc = type;
            this.data = data;
            this.bf = url;
        }
        #endregion 构造函数

        #region Internal

        protected override void IL(SyncCompletedEventArgs asyncCompletedEventArgs)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // reference.
            SyncItemCompletedHandler sp = this.syncItemCompleted;
            if (sp != null)
            {
                // The typed callback always runs before base.IL.
                sp(this, new SyncItemCompletedEventArgs(asyncCompletedEventArgs, SRN.None));
            }

            base.IL(asyncCompletedEventArgs);
        }
        #endregion Internal

        /// <summary>
        /// <para>用户数据</para>
        /// </summary>
        public override Object QL { get { return this.data; }  }
    }
}
