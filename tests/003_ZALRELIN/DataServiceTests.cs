using System;
using System.Xml;
using A;
using Xunit;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace Tests
{
	// The data hub's services (FV's music KN with its playlists WN, video PN, call log JP,
	// calendars CO) where their own code runs here before a hidden table: a reply's record turned
	// into the service's item, as the service's reply handler makes it, and the local change
	// rules. Each service is made as the hub makes it (new X(this)), with no hub: their
	// constructors only keep it. The records are read from the reply's query element by the
	// part's serializer PMX, as IQResponsePacket reads them.
	public class DataServiceTests
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		static object Reply(string xml, Type type)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return new PMX().Deserialize(document.DocumentElement, type);
		}

		[Fact]
		public void Music_song_from_the_reply_takes_seconds_and_its_name_and_format_from_the_path()
		{
			var reply = (AudioResponse)Reply(
				"<query><audio id='21'><path>/sdcard/Music/Road Song.mp3</path><filesize>4096</filesize>" +
				"<duration>215500</duration><addtime>1700000000000</addtime><album id='4'>Roads</album>" +
				"<year>1999</year></audio></query>", typeof(AudioResponse));
			AudioNode node = reply.items[0];
			var song = new UN(new KN(null), node, new WI(node.album.id, node.album.name), null, null);
			Assert.Equal(21, song.NL);
			Assert.Equal("Road Song", song.DW);   // the record has no name: the path's
			Assert.Equal("Road Song.mp3", song.AL);
			Assert.Equal("mp3", song.HL);
			Assert.Equal(215.5, song.FN);
			Assert.Equal(4096L, song.WW);
			Assert.Equal("Roads", song.WI);
			Assert.Equal(string.Empty, song.LI);
			Assert.Equal(Epoch.AddSeconds(1700000000).ToLocalTime(), song.QW);
		}

		[Fact]
		public void Video_from_the_reply_takes_seconds_and_its_file_name_and_format_from_the_path()
		{
			var reply = (VideoResponse)Reply(
				"<query><video id='8'><name>Trip</name><path>/sdcard/Movies/trip.mp4</path><duration>90500</duration>" +
				"<size>2048</size><mimetype>video/mp4</mimetype></video></query>", typeof(VideoResponse));
			var folder = new XN(new PN(null), "/sdcard/Movies", HNP.Library, BNP.DP);
			var video = new IN(folder, reply.items[0]);
			Assert.Equal(8, video.NL);
			Assert.Equal("Trip", video.DW);
			Assert.Equal("trip.mp4", video.AL);
			Assert.Equal("mp4", video.HL);
			Assert.Equal(90.5, video.FN);
			Assert.Equal(2048L, video.WW);
			Assert.Equal("video/mp4", video.ZL);
			Assert.Equal(BNP.DP, video.GL);   // on the phone: not marked as waiting for its upload
		}

		[Fact]
		public void Video_refreshed_from_a_node_of_folder_3_is_a_camera_video()
		{
			var reply = (VideoResponse)Reply(
				"<query><video id='8'><name>Trip</name><path>/sdcard/DCIM/trip.mp4</path></video></query>", typeof(VideoResponse));
			var video = new IN(new XN(new PN(null), "/sdcard/DCIM", HNP.Library, BNP.DP), reply.items[0]);
			reply.items[0].folder = new MediaFolderNode { id = 3 };
			video.I(reply.items[0]);
			Assert.Equal(ZALRELIN.Device.MediaCategoryType.CameraVideo, video.DI);
		}

		[Fact]
		public void Call_from_the_reply_takes_its_number_time_duration_and_kind()
		{
			var reply = (CallLogResponse)Reply(
				"<query><calllog id='4'><name>Ann</name><number>0612</number><duration>75</duration>" +
				"<time>1700000000000</time><type>3</type><contactid>9</contactid></calllog></query>", typeof(CallLogResponse));
			var call = new TP(new JP(null), reply.items[0]);
			Assert.Equal(4, call.NL);
			Assert.Equal("0612", call.CM);
			Assert.Equal(Epoch.AddSeconds(1700000000).ToLocalTime(), call.WJ);
			Assert.Equal(TimeSpan.FromSeconds(75), call.FN);
			Assert.Equal(CIP.CalllogInMissing, call.FT);
			Assert.Equal(9, call.BJ);
			Assert.Equal("Ann", call.GB);
		}

		[Fact]
		public void Playlist_made_here_is_added_and_a_track_added_after_the_phone_took_it_marks_it_modified()
		{
			var playlists = (WN)new KN(null).DX;
			var road = (WN.Playlist)playlists.Z("Road");
			Assert.Equal(RKQ.Added, road.WY);
			road.DH();
			Assert.Equal(RKQ.Unchanged, road.WY);
			Assert.Empty(playlists.GetChanges());

			road.IG.Z(7);
			Assert.Equal(RKQ.Modified, road.WY);
			Assert.Same(road, Assert.Single(playlists.GetChanges()));
		}

		[Fact]
		public void Calendar_event_taken_by_the_phone_is_modified_by_a_new_reminder()
		{
			var calendars = new CO(null);
			var meeting = (CO.Event)calendars.KQ.Z();
			Assert.Equal(RKQ.Added, meeting.WY);
			meeting.DH();
			Assert.Equal(RKQ.Unchanged, meeting.WY);

			meeting.VB.Z(15);
			Assert.Equal(RKQ.Modified, meeting.WY);
			Assert.Same(meeting, Assert.Single(((CO.EventList)calendars.KQ).GetChanges()));
		}

		[Fact]
		public void Contact_copy_taken_by_the_phone_is_modified_by_a_new_email()
		{
			var contacts = new ZALRELIN.Device.DataItemList<Contact, RRP>();
			var copy = (Contact)new Contact(null).Clone();
			contacts.Add(copy);
			copy.DH();
			Assert.Equal(RKQ.Unchanged, copy.WY);

			copy.Emails.Z("home", "a@b.c");
			Assert.Equal(RKQ.Modified, copy.WY);
		}

		[Fact]
		public void Event_duration_of_a_fraction_of_seconds_is_read_back_as_written()
		{
			TimeSpan duration = TimeSpan.FromSeconds(90.5);
			Assert.Equal(duration, ConvertHelper.ParseDuration(ConvertHelper.FormatDuration(duration)));
		}
	}
}
