// Stand-in for the renamed tag reader Syromex.Multimedia.MetaTags (not in the repository): a
// file's tag, handing on to TagLibSharp's Tag. Only the members the parts call.
using System.Linq;

namespace Syromex.Multimedia.MetaTags
{
    public class MetaTag
    {
        private readonly TagLib.Tag tag;

        public MetaTag(TagLib.Tag tag)
        {
            this.tag = tag;
        }

        public string Title { get { return tag.Title; } }
        public string TitleSort { get { return tag.TitleSort; } }
        public string Album { get { return tag.Album; } }
        public string AlbumSort { get { return tag.AlbumSort; } }
        public string[] AlbumArtists { get { return tag.AlbumArtists; } }
        public string[] AlbumArtistsSort { get { return tag.AlbumArtistsSort; } }
        public string[] Performers { get { return tag.Performers; } }
        public string[] PerformersSort { get { return tag.PerformersSort; } }
        public string Comment { get { return tag.Comment; } }
        public string FirstComposer { get { return tag.FirstComposer; } }
        public string FirstComposerSort { get { return tag.FirstComposerSort; } }
        public string FirstGenre { get { return tag.FirstGenre; } }
        public string Grouping { get { return tag.Grouping; } }
        public uint Disc { get { return tag.Disc; } }
        public uint DiscCount { get { return tag.DiscCount; } }
        public uint Track { get { return tag.Track; } }
        public uint TrackCount { get { return tag.TrackCount; } }
        public uint Year { get { return tag.Year; } }

        /// <summary>
        /// When a store-bought track was bought: the MP4 item 'purd' of its iTunes tag; default
        /// when the file has none.
        /// </summary>
        public System.DateTime PurchaseDate
        {
            get
            {
                TagLib.Tag[] tags = tag is TagLib.CombinedTag ? ((TagLib.CombinedTag)tag).Tags : new[] { tag };
                foreach (TagLib.Mpeg4.AppleTag apple in tags.OfType<TagLib.Mpeg4.AppleTag>())
                {
                    System.DateTime date;
                    string[] text = apple.GetText("purd");
                    if (text.Length > 0 && System.DateTime.TryParse(text[0], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date))
                    {
                        return date;
                    }
                }
                return default(System.DateTime);
            }
        }

        /// <summary>
        /// A podcast's feed address: the MP4 item 'purl' of its iTunes tag; null when the file has
        /// none (016's CCV stores it as the track's feed address).
        /// </summary>
        public string FeedUrl
        {
            get { return AppleText("purl"); }
        }

        /// <summary>
        /// When the track was released: the MP4 item "\xA9day" of its iTunes tag read as a
        /// date (a year alone gives 1 January of that year); default when the file has none.
        /// </summary>
        public System.DateTime ReleaseDate
        {
            get
            {
                string text = AppleText(new TagLib.ByteVector(new byte[] { 0xA9, (byte)'d', (byte)'a', (byte)'y' }));
                System.DateTime date;
                int year;
                if (text == null)
                {
                    return default(System.DateTime);
                }
                if (int.TryParse(text, out year) && year > 0 && year < 10000)
                {
                    return new System.DateTime(year, 1, 1);
                }
                return System.DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date) ? date : default(System.DateTime);
            }
        }

        private string AppleText(TagLib.ByteVector item)
        {
            TagLib.Tag[] tags = tag is TagLib.CombinedTag ? ((TagLib.CombinedTag)tag).Tags : new[] { tag };
            foreach (TagLib.Mpeg4.AppleTag apple in tags.OfType<TagLib.Mpeg4.AppleTag>())
            {
                string[] text = apple.GetText(item);
                if (text.Length > 0)
                {
                    return text[0];
                }
            }
            return null;
        }

        public IPicture[] Pictures
        {
            get { return tag.Pictures.Select(p => (IPicture)new Picture(p)).ToArray(); }
        }

        private class Picture : IPicture
        {
            private readonly TagLib.IPicture picture;
            public Picture(TagLib.IPicture picture) { this.picture = picture; }
            public TagLib.ByteVector Data { get { return picture.Data; } }
        }
    }

    /// <summary>A picture embedded in a tag; Data.Data is its bytes.</summary>
    public interface IPicture
    {
        TagLib.ByteVector Data { get; }
    }
}
