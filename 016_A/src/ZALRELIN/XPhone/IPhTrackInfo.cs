/*
 * Holds one track's media kind, size, name, album, artist and added and modified dates as fields.
 */
using System;

namespace ZALRELIN.XPhone
{
	internal class IPhTrackInfo
	{
		public IPhMediaKind Kind;
		public long Size;
		public string Name;
		public string Album;
		public string Artist;
		public DateTime DateAdded;
		public DateTime DateModified;

		public IPhTrackInfo()
		{
		}
	}
}
