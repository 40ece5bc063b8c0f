/*
 * Holds the program and stream choices for a clip's video and audio and turns them into a stream
 * selection for opening a file. Zero IDs and a false DirectCopy mean no preference. When every
 * field has that default value, CreateStreamSelection returns null instead of a selection.
 */
using System.Diagnostics;

using Utility.ComUtility;
using WsMultimedia;

namespace SolroTor
{
	public class WsApiPlayVideoVideoProps : IWsApiPlayVideoVideoProps
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _programId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _streamId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _directCopy;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _subStreamId;

        public WsApiPlayVideoVideoProps()
        {
        }

        /// <summary>
        /// Example: ProgramID 2 with everything else at default gives a selection with ProgramID 2
        /// and zeros elsewhere. All defaults give null.
        /// </summary>
        public WsApiStreamSelection CreateStreamSelection()
        {
            if (ProgramID != 0 || StreamID != 0 || DirectCopy || SubStreamID != 0)
            {
                WsApiStreamSelection selection = new WsApiStreamSelection();
                selection.ProgramID = ProgramID;
                selection.StreamID = StreamID;
                selection.DirectCopy = DirectCopy;
                selection.SubStreamID = SubStreamID;
                return selection;
            }
            return null;
        }

        public int ProgramID { get { return _programId; } set { _programId = value; } }
        public int StreamID { get { return _streamId; } set { _streamId = value; } }
        public bool DirectCopy { get { return _directCopy; } set { _directCopy = value; } }
        public int SubStreamID { get { return _subStreamId; } set { _subStreamId = value; } }
	}

	public class WsApiPlayVideoAudioProps : IWsApiPlayVideoAudioProps
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _programId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _streamId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _directCopy;

        public WsApiPlayVideoAudioProps()
        {
        }

        /// <summary>
        /// Same rule as for video, but there is no sub-stream field.
        /// </summary>
        public WsApiStreamSelection CreateStreamSelection()
        {
            if (ProgramID != 0 || StreamID != 0 || DirectCopy)
            {
                WsApiStreamSelection selection = new WsApiStreamSelection();
                selection.ProgramID = ProgramID;
                selection.StreamID = StreamID;
                selection.DirectCopy = DirectCopy;
                return selection;
            }
            return null;
        }

        public int ProgramID { get { return _programId; } set { _programId = value; } }
        public int StreamID { get { return _streamId; } set { _streamId = value; } }
        public bool DirectCopy { get { return _directCopy; } set { _directCopy = value; } }
	}
}
