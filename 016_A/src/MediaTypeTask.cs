/*
 * Reads two out values from the context's PDO for one media type, using BL and VL with the list
 * kind mapped from that type, and returns them together as an MUV.
 */
using ZALRELIN.Device;
namespace A
{
	internal partial class MediaTypeTask : DeviceTask, NUV
	{
		internal MediaType mediaType;

		public MediaTypeTask(JUV context, IBO primary, IBO secondary, MediaType mediaType)
			: base(context, primary, secondary)
		{
			this.mediaType = mediaType;
		}

		public MUV JU()
		{
			bool prepared = ((ZUV)Database).I((HFV)new ZFV());
			int count;
			Database.BL(out count, ToListKind(mediaType));
			long size;
			Database.VL(out size, ToListKind(mediaType), new ZFV());
			return new MUV(count, size);
		}

		/// <summary>
		/// TV maps to LL, Movie to DL, and every other MediaType value falls back to Z.
		/// </summary>
		public static LDO ToListKind(MediaType mediaType)
		{
			if (mediaType == MediaType.TV)
			{
				return LDO.LL;
			}
			if (mediaType == MediaType.Movie)
			{
				return LDO.DL;
			}
			return LDO.Z;
		}
	}
}
