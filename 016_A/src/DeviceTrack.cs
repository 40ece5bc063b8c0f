/*
 * Holds a media item's tags, ids, sort orders, video size and location. Some text tags are stored
 * in the base class's WF under DSV keys and read back through JU. The other values sit in plain
 * fields or auto-properties. Several values are worked out on each read rather than stored:
 * MediaKindFlag and StateCode turn stored values into small codes, FileKindCode and FileTypeId
 * come from the extension of base.TL, and CalculatedSize comes from FN and VK.
 */
using System;
using System.IO;
namespace A
{
	internal class DeviceTrack : BDO, UDO
	{
		private WUV mediaKind;
		private int stateValue;
		public int ExtraValue1;
		public int ExtraValue2;
		private long geniusId;
		private int genreId;
		private long albumId;
		private int trackArtistId;
		private int composerId;
		private int titleOrder;
		private int trackArtistOrder;
		private int albumOrder;
		private int genreOrder;
		private int composerOrder;
		private int albumArtistOrder;
		private int seriesNameOrder;
		private int physicalOrder;
		private long albumArtistId;
		private long realAlbumArtistId;
		private string virtualAlbumArtist;
		private string virtualArtist;
		private string virtualSortAlbumArtist;
		private string virtualSortArtist;
		private int videoWidth;
		private int videoHeight;
		private int locationKindId;
		private bool isMovie;
		private string grouping;
		private int baseLocationId;
		private string location;
		/// <summary>
		/// Read only by FileKindCode, and each instance builds its own copy. Contains compares
		/// exactly, so an entry matches only if it has the same form FileKindCode builds:
		/// uppercased, trimmed and keeping the leading dot that Path.GetExtension returns.
		/// </summary>
		private System.Collections.Generic.List<string> kind701Extensions = new System.Collections.Generic.List<string>
		{
			UBO.I(781),
			UBO.I(790)
		};
		private System.Collections.Generic.List<string> kind301Extensions = new System.Collections.Generic.List<string>
		{
			UBO.I(799)
		};
		private System.Collections.Generic.List<string> kind502Extensions = new System.Collections.Generic.List<string>
		{
			UBO.I(808),
			UBO.I(817),
			UBO.I(826),
			UBO.I(835)
		};
		public DeviceTrack()
		{
		}
		/// <summary>
		/// Setters write straight into base.WF under a DSV key, and getters read through JU with
		/// the same key. A getter and setter stay paired only while both name the same DSV member,
		/// as every such property here does.
		/// </summary>
		public string SortName
		{
			get
			{
				return this.JU(DSV.SortName);
			}
			set
			{
				base.WF[DSV.SortName] = value;
			}
		}
		public WUV MediaKind
		{
			get
			{
				return this.mediaKind;
			}
			set
			{
				this.mediaKind = value;
			}
		}
		public int MediaKindFlag
		{
			get
			{
				// Gives 0 when MediaKind is WUV.Z or WUV.BL and 1 for any other value.
				// MediaKindValue returns the same number.
				return (this.MediaKind != WUV.Z && this.MediaKind != WUV.BL) ? 1 : 0;
			}
		}
		public int MediaKindValue
		{
			get
			{
				return this.MediaKindFlag;
			}
		}
		public int StateCode
		{
			get
			{
				// Only a StateValue of exactly 0 gives 2. Any other value, negatives included,
				// gives 1.
				if (this.StateValue == 0)
				{
					return 2;
				}
				return 1;
			}
		}
		public int StateValue
		{
			get
			{
				return this.stateValue;
			}
			set
			{
				this.stateValue = value;
			}
		}
		public long GeniusId
		{
			get
			{
				return this.geniusId;
			}
			set
			{
				this.geniusId = value;
			}
		}
		public int GenreId
		{
			get
			{
				return this.genreId;
			}
			set
			{
				this.genreId = value;
			}
		}
		public long AlbumId
		{
			get
			{
				return this.albumId;
			}
			set
			{
				this.albumId = value;
			}
		}
		public int TrackArtistId
		{
			get
			{
				return this.trackArtistId;
			}
			set
			{
				this.trackArtistId = value;
			}
		}
		public int ComposerId
		{
			get
			{
				return this.composerId;
			}
			set
			{
				this.composerId = value;
			}
		}
		public int TitleOrder
		{
			get
			{
				return this.titleOrder;
			}
			set
			{
				this.titleOrder = value;
			}
		}
		public int TrackArtistOrder
		{
			get
			{
				return this.trackArtistOrder;
			}
			set
			{
				this.trackArtistOrder = value;
			}
		}
		public int AlbumOrder
		{
			get
			{
				return this.albumOrder;
			}
			set
			{
				this.albumOrder = value;
			}
		}
		public int GenreOrder
		{
			get
			{
				return this.genreOrder;
			}
			set
			{
				this.genreOrder = value;
			}
		}
		public int ComposerOrder
		{
			get
			{
				return this.composerOrder;
			}
			set
			{
				this.composerOrder = value;
			}
		}
		public int AlbumArtistOrder
		{
			get
			{
				return this.albumArtistOrder;
			}
			set
			{
				this.albumArtistOrder = value;
			}
		}
		public int SeriesNameOrder
		{
			get
			{
				return this.seriesNameOrder;
			}
			set
			{
				this.seriesNameOrder = value;
			}
		}
		public int PhysicalOrder
		{
			get
			{
				return this.physicalOrder;
			}
			set
			{
				this.physicalOrder = value;
			}
		}
		public long AlbumArtistId
		{
			get
			{
				return this.albumArtistId;
			}
			set
			{
				this.albumArtistId = value;
			}
		}
		public long RealAlbumArtistId
		{
			get
			{
				return this.realAlbumArtistId;
			}
			set
			{
				this.realAlbumArtistId = value;
			}
		}
		public string Album
		{
			get
			{
				return this.JU(DSV.Album);
			}
			set
			{
				base.WF[DSV.Album] = value;
			}
		}
		public string AlbumArtist
		{
			get
			{
				return this.JU(DSV.AlbumArtist);
			}
			set
			{
				base.WF[DSV.AlbumArtist] = value;
			}
		}
		/// <summary>
		/// These four virtual names are plain fields, kept apart from the WF-backed Artist and
		/// AlbumArtist, so setting one never changes the other.
		/// </summary>
		public string VirtualAlbumArtist
		{
			get
			{
				return this.virtualAlbumArtist;
			}
			set
			{
				this.virtualAlbumArtist = value;
			}
		}
		public string VirtualArtist
		{
			get
			{
				return this.virtualArtist;
			}
			set
			{
				this.virtualArtist = value;
			}
		}
		public string VirtualSortAlbumArtist
		{
			get
			{
				return this.virtualSortAlbumArtist;
			}
			set
			{
				this.virtualSortAlbumArtist = value;
			}
		}
		public string VirtualSortArtist
		{
			get
			{
				return this.virtualSortArtist;
			}
			set
			{
				this.virtualSortArtist = value;
			}
		}
		public string Artist
		{
			get
			{
				return this.JU(DSV.Artist);
			}
			set
			{
				base.WF[DSV.Artist] = value;
			}
		}
		/// <summary>
		/// Stored in WF under DSV.Grouping. It is independent of the Grouping property below, which
		/// is a plain field, so the two can hold different values.
		/// </summary>
		public string GroupingTag
		{
			get
			{
				return this.JU(DSV.Grouping);
			}
			set
			{
				base.WF[DSV.Grouping] = value;
			}
		}
		public int FileKindCode
		{
			get
			{
				// Path.GetExtension keeps the dot, for example ".mp3" becomes ".MP3" here. A null
				// base.TL gives a null extension, and ToUpper then throws NullReferenceException.
				string text = Path.GetExtension(base.TL).ToUpper().Trim();
				// The lists are checked in the order 301, 502, 701, so an extension listed twice
				// gets the first code that matches.
				if (this.kind301Extensions.Contains(text))
				{
					return 301;
				}
				if (this.kind502Extensions.Contains(text))
				{
					return 502;
				}
				if (this.kind701Extensions.Contains(text))
				{
					return 701;
				}
				// An extension found in no list, or a path with no extension, also reports 301.
				return 301;
			}
		}
		public long CalculatedSize
		{
			get
			{
				// The product is divided by 1000.0 and the cast truncates toward zero. For
				// example, a product of 2,500,500 gives 2500.5 and then 2500.
				return (long)(this.FN * this.VK / 1000.0);
			}
		}
		public int VideWidth
		{
			get
			{
				return this.videoWidth;
			}
			set
			{
				this.videoWidth = value;
			}
		}
		public int VideoHeight
		{
			get
			{
				return this.videoHeight;
			}
			set
			{
				this.videoHeight = value;
			}
		}
		public long FileTypeId
		{
			get
			{
				// Recomputed on every read from base.TL, not from Location, so changing Location
				// has no effect on it.
				return MediaFileHelper.GetFileTypeId(base.TL);
			}
		}
		public int LocationKindId
		{
			get
			{
				return this.locationKindId;
			}
			set
			{
				this.locationKindId = value;
			}
		}
		public bool IsMovie
		{
			get
			{
				return this.isMovie;
			}
			set
			{
				this.isMovie = value;
			}
		}
		public string Grouping
		{
			get
			{
				return this.grouping;
			}
			set
			{
				this.grouping = value;
			}
		}
		public int BaseLocationId
		{
			get
			{
				return this.baseLocationId;
			}
			set
			{
				this.baseLocationId = value;
			}
		}
		/// <summary>
		/// A plain field that FileKindCode and FileTypeId never read, since both use base.TL.
		/// </summary>
		public string Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}
		// The fields WWO's library reads from a row of the iPhone's item table into its track
		// (WWO.HLO.Operations.cs, HLO's row readers), written from those callers; the row's item id, text tags,
		// kind, video size, bit rate, album sort, album name and release date go to the members
		// that already hold them (NL, WF, DI, UN, SK, TU, WI, UE).
		public string Codec { get; set; }
		public string ApertureValue { get; set; }
		public int MediaType { get; set; }
		public string CdDbDiscId { get; set; }
		public string DiscNumber { get; set; }
		public int GaplessResync { get; set; }
		public int GaplessHeuristic { get; set; }
		public string MediaUrl { get; set; }
		public string RuleVersion { get; set; }
		public string sampleRate { get; set; }
		public int Unknown284 { get; set; }
		public double Gain { get; set; }
		public string Credits { get; set; }
		public WDO MediaClass { get; set; }
		public DateTime PurchaseHistoryRedownload_Params { get; set; }
		public int PurchaseHistoryDownload_Param_Tail { get; set; }
		public int RestrictedToLocalLibrary { get; set; }
		public int EqPresetIndex { get; set; }
		public int TrackType { get; set; }
		public string SortTitle { get; set; }
		public string Composer { get; set; }
		public int ContentRating { get; set; }
		public bool HasLyrics { get; set; }
		public int FairPlaySongID { get; set; }
		public int AlbumInfo { get; set; }
		public int ArtistItemPid { get; set; }
		public DateTime ReleaseDateHash { get; set; }
		public string LocalPath { get; set; }
		public DateTime FileModifiedAt { get; set; }
		public int ExcludeFromShuffle { get; set; }
		public DateTime LastAccessedAt { get; set; }
		public int MarkRemoved { get; set; }
		public int Hidden { get; set; }
		public DateTime AlbumHash { get; set; }
		public int ArtistHash { get; set; }
		public int GenreHash { get; set; }
	}
}
