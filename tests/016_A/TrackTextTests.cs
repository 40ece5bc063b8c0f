using System.IO;
using A;
using PELVEVIK;
using Xunit;

namespace Tests
{
    public class TrackTextTests
    {
        // The library's record (BDO) is filled as SLO.LoadTracks fills it and shown by the device
        // library's track (iPodTrack), which reads and writes its texts through the record's tags;
        // an edit made on the track is what the record gives the engine.
        [Fact]
        public void ATracksTextsReachItsRecordBothWays()
        {
            BDO record = new BDO { TL = Path.Combine("iPod_Control", "Music", "F00", "ABCD.mp3") };
            record.IB = "Song"; record.WI = "Album"; record.LI = "Singer"; record.QI = "Jazz"; record.BT = "Notes";
            iPodTrack track = new iPodTrack(record);
            Assert.Equal("Song", track.DW);
            Assert.Equal("Album", track.WI);
            Assert.Equal("Singer", track.LI);
            Assert.Equal("Jazz", track.QI);
            Assert.Equal("Notes", track.MK);

            track.DW = "Renamed";
            track.QI = "Blues";
            Assert.Equal("Renamed", record.IB);
            Assert.Equal("Blues", record.QI);
        }
    }
}
