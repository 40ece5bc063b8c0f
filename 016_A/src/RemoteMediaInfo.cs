// The media engine's media-information service, its interop declarations (a native COM engine
// these machines lack), written from 016's CCV and SLO with only the members they call. They stay
// beside their callers, not in stubs/, because the engine reads the file through 008's readable
// entry EAW (the callers hand it an LTW over their stream), which the stubs assembly cannot see.
// The engine is not rebuilt: ESR.I, which creates the service, fails plainly, and the callers log
// that and go on with the file's tags alone.
namespace A
{
    using System;

    /// <summary>Creates the engine's media-information service.</summary>
    internal static class ESR
    {
        internal static IRemoteMediaInfo I()
        {
            throw new NotSupportedException("media engine absent: the media information service cannot be created on this machine");
        }
    }

    /// <summary>How carefully the engine opens a file.</summary>
    internal enum SafeModeFlags
    {
        None = 0,
    }

    /// <summary>The engine's media-information service: a file's details and a frame of it.</summary>
    internal interface IRemoteMediaInfo
    {
        /// <summary>The details of the file read from source (the file name names its kind).</summary>
        XJR GetMediaInfo(string fileName, EAW source, SafeModeFlags safeMode, FAR flags);

        /// <summary>
        /// A frame of the file fitted into width x height; seekTime is the time of the frame
        /// asked for and given back.
        /// </summary>
        ONR GetThumbnail(string fileName, EAW source, int width, int height, FAR flags, ref double seekTime);
    }
}
