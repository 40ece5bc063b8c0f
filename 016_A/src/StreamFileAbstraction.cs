/*
 * Presents a name and one caller-supplied stream to the metadata library, returning that same
 * stream for both reading and writing.
 */
using System.IO;
using Syromex.Multimedia.MetaTags;
namespace A
{
	internal class StreamFileAbstraction : AbstractMetaFile.IFileAbstraction
	{
		private string name;
		private Stream stream;
		public StreamFileAbstraction(string name, Stream stream)
		{
			this.name = name;
			this.stream = stream;
		}
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		public Stream ReadStream
		{
			get
			{
				return this.stream;
			}
		}
		public Stream WriteStream
		{
			get
			{
				return this.stream;
			}
		}
		/// <summary>
		/// Does nothing, so the stream stays open and whoever supplied it must close it.
		/// </summary>
		public void CloseStream(Stream stream)
		{
		}
	}
}
