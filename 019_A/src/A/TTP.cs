using System;
using ZALRELIN.Device;

namespace A
{
	/// <summary>A message attachment: the file behind one part of a message (015 SLV fills it, 017 DAO stores it as a message piece).</summary>
	public class TTP
	{
		public int id;

		public string text;

		public string fileName;

		public string path;

		public string extension;

		public string mimeType;

		public MediaType mediaType;

		public long fileSize;

		public DateTime createTime;

		public DateTime modifiedTime;
	}
}
