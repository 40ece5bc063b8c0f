/*
 * Wraps one entry of the graph's output list. It holds its owner MediaGraph and the UNR COM entry,
 * exposes the entry's window handles and bounds, and keeps a managed active flag. The constructor
 * is internal, and OutputCollection creates and disposes these wrappers.
 */
using System;

namespace A
{
    public class MediaOutput : SNR
    {
        #region Members
        private MediaGraph m_owner;
        private UNR m_resource;
        private bool m_active;
        #endregion

        #region Constructors
        internal MediaOutput(MediaGraph owner, UNR resource)
        {
            m_owner = owner;
            m_resource = resource;
        }
        #endregion

        #region Destructors
        /// <param name="disposing"></param>
        protected override void OL(bool disposing)
        {
            // Released whatever the value of disposing, then cleared so that a second dispose does
            // nothing. After that, MainWindow, ActiveWindow and Bounds throw
            // NullReferenceException.
            if (m_resource != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_resource);
                m_resource = null;
            }
            base.OL(disposing);
        }
        #endregion

        #region Control methods
        public MediaGraph Owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// 得到该素材要显示在的主窗口，如果为 NULL 则表示未指定输出窗口
        /// </summary>
        public IntPtr MainWindow
        {
            get { return m_resource.DL(); }
        }

        /// <summary>
        /// 得到该素材一旦激活就要显示的窗口
        /// </summary>
        public IntPtr ActiveWindow
        {
            get { return m_resource.I(); }
        }

        /// <summary>
        /// 得到该素材显示的位置
        /// </summary>
        public YZR Bounds
        {
            get { return m_resource.Z(); }
        }

        /// <summary>
        /// Stored only in this object and never passed to the COM entry; OutputCollection sets it
        /// on the first item it adds.
        /// </summary>
        public bool IsActive
        {
            get { return m_active; }
            set { m_active = value; }
        }
        #endregion
    }
}
