/*
 * Carries the previous and the new playback state for one StateChanged notification; both values
 * are fixed at construction.
 */
namespace A
{
    /// <summary>
    /// 描述 State 改变的事件排序参数
    /// </summary>
    public class StateChangedEventArgs : System.EventArgs
    {
        private XAR m_oldState;
        private XAR m_newState;

        public StateChangedEventArgs(XAR oldState, XAR newState)
        {
            m_oldState = oldState;
            m_newState = newState;
        }

        public XAR OldState { get { return m_oldState; } }

        public XAR NewState { get { return m_newState; } }
    }
}
