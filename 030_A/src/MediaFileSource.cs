/*
 * Wraps a media-file COM object that the constructor creates, and connects it lazily to another
 * BJR source. AttachSource hands that source's PL object to the file once and caches success in
 * m_attached. Reading PL triggers that attachment and then returns the file's own output object.
 * Replacing Source re-attaches at once only if an attachment had already happened. Frame size,
 * format and mode go straight through to the COM object, so they assume the object has not been
 * disposed, since disposal sets m_file to null.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace A
{
    public class MediaFileSource : SNR, BJR
    {
        /// <summary>
        /// May be null, in which case AttachSource passes null to the file.
        /// </summary>
        private BJR m_source;  // 保存原始源
        
        private YRR m_file;  // IMediaFile
        /// <summary>
        /// Set once the file has been given a source. It is cleared only by the Source setter, to
        /// force a re-attach.
        /// </summary>
        private bool m_attached;

        public MediaFileSource(BJR source)
        {
            m_source = source;
            object filePtr;
            // A nonzero result becomes an MIR exception carrying the code, so construction never
            // finishes without a file object.
            int hr = RIR.I(VRR.TL, null, 0, VRR.IQ, out filePtr);
            if (hr != 0)
                throw (new MIR("创建 MediaFile 对象失败", hr));

            m_file = (YRR)filePtr;
        }

        /// <summary>
        /// Attaches at most once until reset and returns whether it has attached. If the file
        /// doesn't implement MMR, nothing is attached and false is returned, so PL then yields
        /// null.
        /// </summary>
        protected bool AttachSource()
        {
            // 判断是否已经更改源
            if (!m_attached)
            {
                if (m_file != null)
                {
                    NMR source = null;
                    if (m_source != null)
                        source = m_source.PL;

                    MMR obj = m_file as MMR;
                    if (obj != null)
                    {
                        int hr = obj.I(source);
                        m_attached = true;
                    }

                    // The reference obtained from the source's PL is released after the file call,
                    // whether or not the file took it.
                    if (source != null)
                    {
                        Marshal.ReleaseComObject(source);
                    }
                }
            }
            return m_attached;
        }

        /// <summary>
        /// The field is cleared before the final release, so later calls see null rather than a
        /// released wrapper; nothing is released when disposing is false.
        /// </summary>
        protected override void OL(bool disposing)
        {
            if (disposing)
            {
                if (m_file != null)
                {
                    object self = m_file;
                    m_file = null;
                    Marshal.FinalReleaseComObject(self);
                }
            }
            base.OL(disposing);
        }

        public BJR Source
        {
            get
            {
                return m_source;  // 获取保存的原始源
            }
            set
            {
                // Assigning the same source does nothing. A different one re-attaches immediately
                // only if the old one was attached; otherwise attachment waits for the next PL
                // read.
                if (value != m_source)
                {
                    m_source = value;
                    if (m_attached)
                    {
                        m_attached = false;
                        AttachSource();
                    }
                }
            }
        }

        public NMR PL
        {
            get
            {
                // Returns null when attaching fails or when the file doesn't implement JMR.
                if (AttachSource())
                {
                    NMR source = null;
                    JMR obj = m_file as JMR;
                    if (obj != null)
                        source = obj.I();
                    return source;
                }
                return null;
            }
        }

        public Size FrameSize
        {
            get
            {
                int x, y;
                m_file.Z(out x, out y);
                return new Size(x, y);
            }
            set
            {
                m_file.I(value.Width, value.Height);
            }
        }

        public DTR FrameFormat
        {
            get
            {
                return m_file.LL();
            }
            set
            {
                m_file.DL(value);
            }
        }

        public UAR FrameMode
        {
            get
            {
                return m_file.QL();
            }
            set
            {
                m_file.WL(value);
            }
        }
    }
}
