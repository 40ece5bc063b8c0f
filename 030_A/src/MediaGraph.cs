/*
 * Drives playback of one media-graph COM object. The constructor creates the graph and registers
 * OnGraphEvent as its callback. Open and OpenSource attach a video source and a sound object, and
 * Play, Pause, Resume and Stop then move a small state machine in which every change raises
 * StateChanged. Graph notifications arrive through the callback, which tracks position against the
 * known stop time and raises ProgressChanged and Completed. Volume and mute go to the sound filter
 * created on the first open, and the nested OutputCollection mirrors the graph's output list index
 * for index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace A
{
    public class MediaGraph : SNR
    {
        /// <summary>
        /// One key per event for the EventHandlerList, so handlers are stored only for events that
        /// have subscribers.
        /// </summary>
        private static readonly object s_stateChangedKey = new object();
        private static readonly object s_progressChangedKey = new object();
        private static readonly object s_completedKey = new object();

        /// <summary>
        /// Kept in a field so the delegate handed to the graph stays alive as long as this object
        /// does.
        /// </summary>
        private SIR m_callback;
        private XAR m_state;
        private string m_fileName;
        private double m_start;
        /// <summary>
        /// Used to turn positions into percentages; 0 means no stop time is known yet.
        /// </summary>
        private double m_stop;
        private double m_position;
        /// <summary>
        /// The last percentage reported, so ProgressChanged fires only when the rounded value
        /// changes.
        /// </summary>
        private int m_progress;
        /// <summary>
        /// Starts at 100 and is kept while muted, so unmuting can restore it.
        /// </summary>
        private int m_volume;
        private bool m_mute;
        private DIR m_graph;
        /// <summary>
        /// May be the same object as m_sound (OpenSource(OJR) passes one object for both); Close
        /// checks this so the object is released only once.
        /// </summary>
        private BJR m_source;
        private VJR m_sound;
        private GAR m_soundFilter;
        private HAR m_soundPort;
        /// <summary>
        /// Snapshots read during OpenSource; they keep their last values after Close.
        /// </summary>
        private DZR m_videoFormat;
        private CHR m_audioFormat;
        private OutputCollection m_outputs;
        private EventHandlerList m_events;

        public MediaGraph()
        {
            m_volume = 100;
            m_events = new EventHandlerList();

            IntPtr graphPtr;
            Guid CLSID_FilterGraph = VRR.WL;
            // A nonzero result throws MIR with the code, so later members can rely on m_graph
            // until disposal.
            int hr = RIR.I(CLSID_FilterGraph, null, 1, VRR.JQ, out graphPtr);
            if (hr != 0)
                throw new MIR("无法创建Filter Graph对象", hr);

            m_graph = (DIR)Marshal.GetObjectForIUnknown(graphPtr);
            m_callback = new SIR(OnGraphEvent);

            // Registers the callback with a zero user pointer; disposal clears it again by passing
            // null.
            m_graph.WL(m_callback, IntPtr.Zero);

            // Created last, because the collection reads the graph's output list in its
            // constructor.
            m_outputs = new OutputCollection(this);
        }

        /// <summary>
        /// 删除与解构函数，释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void OL(bool disposing)
        {
            // Close runs first so playback stops and the sources are detached. The callback is
            // then cleared, and only after that is the graph itself given its final release.
            if (disposing)
            {
                Close();
                m_graph.WL(null, IntPtr.Zero);
                if (m_soundFilter != null)
                {
                    m_soundFilter.Dispose();
                    m_soundFilter = null;
                }
                if (m_graph != null)
                {
                    Marshal.FinalReleaseComObject(m_graph);
                    m_graph = null;
                }
            }
            base.OL(disposing);
        }

        /// <summary>
        /// e carries the event code as an integer and s points to that event's data. Codes other
        /// than PIR.I and PIR.Z are ignored, and the method returns 0 in every case.
        /// </summary>
        private int OnGraphEvent(IntPtr m, int p, IntPtr e, IntPtr s)
        {
            MediaGraph mediaGraph = this;
            PIR evt = (PIR)e.ToInt32();

            switch (evt)
            {
                case PIR.I:
                    // For PIR.I, s points to a double position. The stop time grows if the
                    // position passes it, and the percentage is round(v*100/stop): with stop 60
                    // and v 15 it is 25. While stop is 0, the percentage stays 0.
                    double v = (double)Marshal.PtrToStructure(s, typeof(double));
                    if (v > mediaGraph.m_stop)
                        mediaGraph.m_stop = v;

                    mediaGraph.m_position = v;
                    int nPos = 0;
                    if (mediaGraph.m_stop > 0.0)
                        nPos = (int)Math.Round(v * 100.0 / mediaGraph.m_stop);
                    if (nPos != m_progress)
                    {
                        m_progress = nPos;
                        mediaGraph.OnProgressChanged(new ProgressChangedEventArgs(nPos, null));
                    }
                    break;

                // At the end, 100 percent is reported before the state changes to WL, so progress
                // handlers run before the StateChanged and Completed handlers.
                case PIR.Z:
                    {
                        mediaGraph.OnProgressChanged(new ProgressChangedEventArgs(100, null));

                        mediaGraph.State = XAR.WL;
                        mediaGraph.OnCompleted(EventArgs.Empty);
                    }
                    break;
            }

            return 0;
        }


#region IGraphBuilder
        /// <summary>
        /// 关闭媒体文件
        /// </summary>
        public void Close()
        {
            // Stops first so the graph isn't running while its inputs are removed.
            Stop();
            if (m_graph != null)
            {
                if (m_soundFilter != null)
                    m_soundFilter.AW = null;

                m_graph.I(null);
                m_graph.Z(null);
            }

            // When one object serves as both source and sound, it is released only once.
            if (m_source == m_sound)
            {
                if (m_source != null)
                    XJW.I(m_source);
            }
            else
            {
                if (m_source != null)
                    XJW.I(m_source);
                if (m_sound != null)
                    XJW.I(m_sound);
            }

            m_source = null;
            m_sound = null;

            m_fileName = String.Empty;
            m_stop = 0.0;
            // Raises StateChanged unless the state is already I.
            State = XAR.I;
        }
        /// <summary>
        /// 打开媒体文件
        /// </summary>
        /// <param name="file">要打开的媒体文件路径</param>
        public bool Open(string file)
        {
            return Open(file, FAR.WL, null, null);
        }
        /// <summary>
        /// 打开媒体文件
        /// </summary>
        /// <param name="file">要打开的媒体文件路径</param>
        public bool Open(string file, FAR channelType, ETR spkFilter, ETR sndFilter)
        {
            // Releases any earlier file before a new MediaSource is built for this one.
            Close();

            MediaSource md = new MediaSource(file, null, spkFilter, sndFilter, channelType);
            if (md != null)
            {
                // The file name is kept even if OpenSource then returns false.
                m_fileName = file;
                return OpenSource(md);
            }
            return false;
        }
        /// <summary>
        /// 打开媒体文件
        /// </summary>
        /// <param name="file">要打开的媒体文件路径</param>
        public bool Open(string file, EAW streamConfig, FAR channelType, ETR spkFilter, ETR sndFilter)
        {
            Close();

            MediaSource md = new MediaSource(file, streamConfig, null, spkFilter, sndFilter, channelType);
            if (md != null)
            {
                m_fileName = file;
                return OpenSource(md);
            }
            return false;
        }
        /// <param name="sourceObject">要打开的源对象</param>
        public bool OpenSource(OJR sourceObject)
        {
            // The same object serves as both video source and sound object, which the call
            // requires OJR to be both a BJR and a VJR.
            return OpenSource(sourceObject, sourceObject);
        }
        /// <param name="sourceObject">要打开的视频源对象</param>
        /// <param name="soundObject">要打开的音频源对象</param>
        public virtual bool OpenSource(BJR sourceObject, VJR soundObject)
        {
            if (m_graph == null)
                return false;

            // Only a playing graph (DL) starts playing again after the new source loads; a paused
            // one ends in state Z.
            bool blnIsRunning = (State == XAR.DL);
            m_start = 0.0;
            m_stop = 0.0;

            // The graph is stopped before its inputs are replaced.
            if (m_state == XAR.DL || m_state == XAR.LL)
                m_graph.VL();

            if (soundObject != null)
            {
                m_sound = soundObject;
                // The filter and port are created once and then reused across opens, with only
                // their AW retargeted.
                if (m_soundFilter == null)
                    m_soundFilter = new GAR(soundObject);
                else
                    m_soundFilter.AW = soundObject;

                if (m_soundPort == null)
                    m_soundPort = new HAR(m_soundFilter);
                else
                    m_soundPort.AW = m_soundFilter;

                m_soundPort.TW = 2;
                NMR volumeObject = m_soundPort.SL;
                // The volume object becomes the graph's Z input and is released here once the
                // graph has it.
                m_graph.Z(volumeObject);

                XMR resourceProvider = volumeObject.I();
                if (resourceProvider != null)
                {
                    // The stop time starts from the sound object's BL value, and the audio format
                    // is copied from the structure at the pointer that OL returns.
                    m_stop = resourceProvider.BL();
                    IntPtr listPtr = resourceProvider.OL();
                    m_audioFormat = (CHR)Marshal.PtrToStructure(listPtr, typeof(CHR));

                    int i = Marshal.ReleaseComObject(resourceProvider);
                }

                Marshal.ReleaseComObject(volumeObject);
            }

            if (sourceObject != null)
            {
                NMR portObject = sourceObject.PL;
                // The video side is taken only when PL yields an object. The stop time becomes the
                // larger of the two BL values: audio 58.2 and video 60 give 60.
                if (portObject != null)
                {
                    m_source = sourceObject;
                    XMR resourceProvider = portObject.I();
                    if (resourceProvider != null)
                    {
                        double v = resourceProvider.BL();
                        if (v > m_stop)
                            m_stop = v;

                        IntPtr arrayPtr = resourceProvider.PL();
                        m_videoFormat = (DZR)Marshal.PtrToStructure(arrayPtr, typeof(DZR));
                        Marshal.ReleaseComObject(resourceProvider);
                    }

                    m_graph.I(portObject);
                    int i = Marshal.ReleaseComObject(portObject);
                }
            }

            // Succeeds if either side is attached, and then leaves the graph in state Z, or
            // playing if it was playing before.
            if (m_source != null || m_sound != null)
            {
                State = XAR.Z;
                if (blnIsRunning)
                    Play();

                return true;
            }

            return false;
        }
        /// <summary>
        /// 播放当前媒体文件
        /// </summary>
        public void Play()
        {
            Play(0.0, 0.0);
        }
        /// <summary>
        /// 播放当前媒体文件
        /// </summary>
        /// <param name="start">播放起始时间</param>
        /// <param name="stop">播放停止时间</param>
        public void Play(double start, double stop)
        {
            if (m_graph != null)
            {
                // From paused, Play only resumes and ignores start and stop. From Z or WL it sets
                // the range and runs, and in any other state it does nothing.
                if (m_state == XAR.LL)
                    Resume();
                else if (m_state == XAR.Z || m_state == XAR.WL)
                {
                    // A stop of zero or less means "to the end". The end comes from the graph
                    // duration, at least 1 s past start, e.g. duration 60, start 10 gives 60. With
                    // no duration it falls back to the known stop. Any known end is set on the graph.
                    if (stop <= 0)
                    {
                        double d = m_graph.DL();
                        if (d > 0.0)
                            stop = Math.Max(d, start + 1.0);
                        else
                            stop = m_stop;
                    }
                    if (stop > 0)
                        m_graph.LL(start, stop);

                    // Stored for StartPosition and StopPosition; m_stop also scales the progress
                    // percentage in OnGraphEvent.
                    m_start = start;
                    m_stop = stop;

                    m_graph.OL();
                    State = XAR.DL;
                }
            }
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            if (m_graph != null)
            {
                // Only a playing graph pauses; in other states the call does nothing.
                if (m_state == XAR.DL)
                {
                    m_graph.PL(false);
                    State = XAR.LL;
                }
            }
        }
        /// <summary>
        /// 继续播放
        /// </summary>
        public void Resume()
        {
            if (m_graph != null)
            {
                // Only a paused graph resumes, with the state returning to DL.
                if (m_state == XAR.LL)
                {
                    m_graph.SL(false);
                    State = XAR.DL;
                }
            }
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public void Stop()
        {
            if (m_graph != null)
            {
                // Acts only while playing or paused. It moves to WL, from which Play can start
                // again.
                if (m_state == XAR.LL || m_state == XAR.DL)
                {
                    m_graph.VL();
                    State = XAR.WL;
                }
            }
        }
        /// <summary>
        /// 向前后快速移动
        /// </summary>
        /// <param name="position">移动到的位置，单位：秒</param>
        /// <param name="fast">True - 快速移动，False - 精确移动。快速移动可能移动到离该时间点最近的关键帧处，精确移动可能移动花费较多的时间</param>
        public void Seek(double position, bool fast)
        {
            // The position goes to the graph as given, with no state check and no range check.
            if (m_graph != null)
                m_graph.XL(position, fast);
        }
        /// <summary>
        /// 向前后快速移动
        /// </summary>
        /// <param name="rate">移动到的位置，源长度的百分比</param>
        /// <param name="fast">True - 快速移动，False - 精确移动。快速移动可能移动到离该时间点最近的关键帧处，精确移动可能移动花费较多的时间</param>
        public void SeekPercent(double rate, bool fast)
        {
            // The percentage of the graph's duration is turned into seconds, which Seek's graph
            // call takes: 50 of a 60 s source seeks to 30 s.
            if (m_graph != null)
                m_graph.XL(m_graph.DL() * rate / 100.0, fast);
        }
        /// <summary>
        /// 快进
        /// </summary>
        public bool FastForward()
        {
            // Returns false only once the graph has been released; it makes the same NL call as
            // FastRewind.
            if (m_graph != null)
            {
                m_graph.NL();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 快退
        /// </summary>
        public bool FastRewind()
        {
            // Returns false only once the graph has been released.
            if (m_graph != null)
            {
                m_graph.NL();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更改播放速率
        /// </summary>
        /// <param name="rate">播放速率</param>
        public void SetRate(BIR rate, string direction)
        {
            // Rate and direction go to the graph unchanged.
            if (m_graph != null)
                m_graph.HL(rate, direction);
        }
        /// <summary>
        /// 开关静音
        /// </summary>
        /// <param name="mute"></param>
        public void SetMute(bool mute)
        {
            // Acts on the graph directly. The Mute property works through the sound filter and
            // m_mute instead, and neither one updates the other.
            if (m_graph != null)
                m_graph.TL(mute);
        }
#endregion

        /// <summary>
        /// 播放状态转变
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStateChanged(StateChangedEventArgs e)
        {
            // The handler is looked up each time an event is raised, so it sees subscribers added
            // later; it is null when there are none.
            var h = ((PAR)m_events[s_stateChangedKey]);
            if (h != null) h.Invoke(this, e);
        }
        
        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            var h = ((ProgressChangedEventHandler)m_events[s_progressChangedKey]);
            if (h != null) h.Invoke(this, e);
        }
        /// <summary>
        /// 播放完成
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCompleted(EventArgs e)
        {
            var h = ((EventHandler)m_events[s_completedKey]);
            if (h != null) h.Invoke(this, e);
        }

        public string FileName
        {
            get { return m_fileName; }
        }

        public double StartPosition
        {
            get { return m_start; }
        }

        public double StopPosition
        {
            get { return m_stop; }
        }

        public double CurrentPosition
        {
            get { return m_position; }
        }

        public bool IsRunning
        {
            // A paused graph also counts as running.
            get { return m_state == XAR.DL || m_state == XAR.LL; }
        }

        public XAR State
        {
            get { return m_state; }
            private set
            {
                // Raises StateChanged only when the value differs, carrying both the old and the
                // new state. It runs synchronously, including when called from OnGraphEvent.
                XAR oldState = m_state;
                if (m_state != value)
                {
                    m_state = value;
                    OnStateChanged(new StateChangedEventArgs(oldState, value));
                }
            }
        }

        public bool Mute
        {
            get { return m_mute; }
            set
            {
                // Muting sets the filter's volume to 0 but keeps m_volume, and unmuting restores
                // it. With no sound filter yet, only the flag changes.
                if (value != m_mute)
                {
                    m_mute = value;
                    if (m_soundFilter != null)
                    {
                        if (value)
                            m_soundFilter.Volume = 0;
                        else
                            m_soundFilter.Volume = m_volume;
                    }
                }
            }
        }

        public int Volume
        {
            get { return m_volume; }
            set
            {
                // While muted, the value is only stored and is applied on unmute; it is not
                // range-checked here.
                if (value != m_volume)
                {
                    m_volume = value;
                    if (m_soundFilter != null && !m_mute)
                        m_soundFilter.Volume = value;
                }
            }
        }

        public OutputCollection Outputs
        {
            get { return m_outputs; }
        }

        /// <summary>
        /// Set by the last OpenSource that found a sound resource; it holds the default value
        /// before that.
        /// </summary>
        public CHR AudioFormat
        {
            get { return m_audioFormat; }
        }

        public DZR VideoFormat
        {
            get { return m_videoFormat; }
        }

        /// <summary>
        /// The handlers for all three events live in m_events under their keys.
        /// </summary>
        public event PAR StateChanged
        {
            add { m_events.AddHandler(s_stateChangedKey, value); }
            remove { m_events.RemoveHandler(s_stateChangedKey, value); }
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add { m_events.AddHandler(s_progressChangedKey, value); }
            remove { m_events.RemoveHandler(s_progressChangedKey, value); }
        }

        public event EventHandler Completed
        {
            add { m_events.AddHandler(s_completedKey, value); }
            remove { m_events.RemoveHandler(s_completedKey, value); }
        }

        /// <summary>
        /// Keeps m_items index-aligned with the graph's LIR list. Existing entries are wrapped at
        /// construction, Add appends to both lists, and removal deletes the same index from both.
        /// The first item becomes active.
        /// </summary>
        public class OutputCollection : SNR, IList
        {
            private MediaGraph m_owner;
            private LIR m_list;
            private ArrayList m_items;

            internal OutputCollection(MediaGraph owner)
            {
                m_owner = owner;
                // Reads the list from the owner's graph, which the MediaGraph constructor creates
                // before it builds this collection.
                m_list = owner.m_graph.QL();
                int count = m_list.Z();
                m_items = new ArrayList(count);
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        UNR resource = m_list.LL(i);
                        MediaOutput desc = new MediaOutput(owner, resource);
                        m_items.Add(desc);
                    }

                    // Only the first item is marked active; the others keep false.
                    this[0].IsActive = true;
                }
            }

            /// <summary>
            /// The owner link is always dropped, but items are removed only when disposing; the
            /// list itself is released either way.
            /// </summary>
            protected override void OL(bool disposing)
            {
                m_owner = null;
                if (disposing)
                    Clear();

                if (m_list != null)
                {
                    int i = Marshal.FinalReleaseComObject(m_list);
                    m_list = null;
                }
                base.OL(disposing);
            }

#region Manage List
            /// <summary>
            /// 添加源
            /// </summary>
            /// <param name="pSource"></param>
            /// <param name="source"></param>
            public MediaOutput Add(IntPtr pSource, YZR source)
            {
                // The native entry is created first, then wrapped, and the wrapper becomes active
                // only if the collection was empty.
                UNR result = m_list.I(pSource, ref source);
                MediaOutput sub = new MediaOutput(m_owner, result);
                if (Count == 0)
                    sub.IsActive = true;

                int nID = m_items.Add(sub);
                return sub;
            }
            /// <param name="pSource"></param>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="w"></param>
            /// <param name="h"></param>
            public MediaOutput Add(IntPtr pSource, int x, int y, int w, int h)
            {
                // Builds the bounds from x, y, w and h, then follows the same path as the other
                // Add.
                YZR source = YZR.I(x, y, w, h);
                UNR result = m_list.I(pSource, ref source);
                MediaOutput sub = new MediaOutput(m_owner, result);
                if (Count == 0)
                    sub.IsActive = true;

                int nID = m_items.Add(sub);
                return sub;
            }

            int IList.Add(Object value)
            {
                // Always throws: outputs can only be created by the typed Add overloads, which
                // take a window handle and bounds.
                throw (new NotSupportedException());
            }

            public void Clear()
            {
                // Goes from last to first, so each index removed from the native list still
                // matches the same item in m_items.
                for (int i = (m_items.Count - 1); i >= 0; i--)
                {
                    MediaOutput sub = (MediaOutput)m_items[i];
                    m_list.DL(i);
                    m_items.RemoveAt(i);

                    sub.Dispose();
                }
                m_items.Clear();
            }

            bool IList.Contains(Object value)
            {
                return m_items.Contains(value);
            }

            int IList.IndexOf(Object value)
            {
                return m_items.IndexOf(value);
            }

            void IList.Insert(int index, Object value)
            {
                throw (new NotSupportedException());
            }

            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            bool IList.IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            void IList.Remove(Object value)
            {
                // A value of another type throws InvalidCastException; null matches no item, so
                // nothing is removed.
                Remove((MediaOutput)value);
            }

            public int IndexOf(MediaOutput item)
            {
                return m_items.IndexOf(item);
            }

            /// <summary>
            /// 判断是否包含指定的源
            /// </summary>
            /// <param name="source"></param>
            public bool Contains(MediaOutput source)
            {
                return m_items.Contains(source);
            }
            /// <summary>
            /// 删除指定的源
            /// </summary>
            /// <param name="source"></param>
            public void Remove(MediaOutput source)
            {
                int nIndex = m_items.IndexOf(source);
                // An item that isn't in the collection is ignored.
                if (nIndex >= 0)
                    RemoveAt(nIndex);
            }

            public void RemoveAt(int index)
            {
                // A bad index throws from ArrayList before the native list is touched. Removing
                // the active item doesn't mark another one active.
                MediaOutput sub = (MediaOutput)m_items[index];
                m_items.RemoveAt(index);
                int nID = m_list.DL(index);
                sub.Dispose();
            }

            public MediaOutput this[int index]
            {
                get
                {
                    return (MediaOutput)m_items[index];
                }
                set
                {
                    // Always throws, because items come only from Add.
                    throw (new NotSupportedException());
                }
            }

            Object IList.this[int index]
            {
                get
                {
                    return m_items[index];
                }
                set
                {
                    throw (new NotSupportedException());
                }
            }
#endregion

#region ICollection Methods
            /// <summary>
            /// 复制到数组
            /// </summary>
            /// <param name="array"></param>
            /// <param name="index"></param>
            public void CopyTo(Array array, int index)
            {
                // Copies the MediaOutput wrappers, not the native entries.
                m_items.CopyTo(array, index);
            }

            public int Count
            {
                get
                {
                    return m_items.Count;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    return m_items.IsSynchronized;
                }
            }

            public Object SyncRoot
            {
                get
                {
                    return m_items.SyncRoot;
                }
            }
#endregion

#region IEnumerable Methods
            /// <summary>
            /// Changing the collection while it is being enumerated makes ArrayList's enumerator
            /// throw InvalidOperationException.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return m_items.GetEnumerator();
            }
#endregion
        }
    }
}
