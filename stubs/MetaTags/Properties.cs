// Stand-in for the renamed tag reader Syromex.Multimedia.MetaTags (not in the repository): a
// file's media properties and the tag and media kinds, handing on to TagLibSharp.
using System;

namespace Syromex.Multimedia.MetaTags
{
    public class Properties
    {
        private readonly TagLib.Properties properties;

        public Properties(TagLib.Properties properties)
        {
            this.properties = properties;
        }

        public MediaTypes MediaTypes { get { return properties == null ? MediaTypes.None : (MediaTypes)properties.MediaTypes; } }
        public int AudioBitrate { get { return properties.AudioBitrate; } }
        public int AudioSampleRate { get { return properties.AudioSampleRate; } }
        public string Description { get { return properties.Description; } }
        public TimeSpan Duration { get { return properties.Duration; } }
    }

    /// <summary>TagLibSharp's media kinds; Movie is its Video.</summary>
    [Flags]
    public enum MediaTypes
    {
        None = TagLib.MediaTypes.None,
        Audio = TagLib.MediaTypes.Audio,
        Movie = TagLib.MediaTypes.Video,
        Photo = TagLib.MediaTypes.Photo,
        Text = TagLib.MediaTypes.Text,
    }

    /// <summary>TagLibSharp's tag kinds; the iPod and QuickTime tags are its Apple tag.</summary>
    [Flags]
    public enum TagTypes : uint
    {
        None = TagLib.TagTypes.None,
        Id3v1 = TagLib.TagTypes.Id3v1,
        Id3v2 = TagLib.TagTypes.Id3v2,
        iPod = TagLib.TagTypes.Apple,
        QuickTime = TagLib.TagTypes.Apple,
        RiffInfo = TagLib.TagTypes.RiffInfo,
    }
}
