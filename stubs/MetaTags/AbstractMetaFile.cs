// Stand-in for the renamed tag reader Syromex.Multimedia.MetaTags (not in the repository): its
// media file, handing on to TagLibSharp 2.3.0. Only the members the parts call.
using System.IO;

namespace Syromex.Multimedia.MetaTags
{
    public class AbstractMetaFile
    {
        /// <summary>A named stream the tags are read from and written to.</summary>
        public interface IFileAbstraction
        {
            string Name { get; }
            Stream ReadStream { get; }
            Stream WriteStream { get; }
            void CloseStream(Stream stream);
        }

        private class Abstraction : TagLib.File.IFileAbstraction
        {
            private readonly IFileAbstraction inner;
            public Abstraction(IFileAbstraction inner) { this.inner = inner; }
            public string Name { get { return inner.Name; } }
            public Stream ReadStream { get { return inner.ReadStream; } }
            public Stream WriteStream { get { return inner.WriteStream; } }
            public void CloseStream(Stream stream) { inner.CloseStream(stream); }
        }

        private readonly TagLib.File file;

        private AbstractMetaFile(TagLib.File file)
        {
            this.file = file;
        }

        public static AbstractMetaFile Create(IFileAbstraction abstraction)
        {
            return new AbstractMetaFile(TagLib.File.Create(new Abstraction(abstraction)));
        }

        public MetaTag Tag { get { return new MetaTag(file.Tag); } }

        public Properties Properties { get { return new Properties(file.Properties); } }

        public TagTypes TagTypes { get { return (TagTypes)file.TagTypes; } }

        public MetaTag GetTag(TagTypes type)
        {
            TagLib.Tag tag = file.GetTag((TagLib.TagTypes)type);
            return tag == null ? null : new MetaTag(tag);
        }
    }
}
