using A;
using Xunit;

namespace Tests
{
    public class StreamInfoTests
    {
        // An engine media stream as the engine would describe it.
        private class EngineStream : XMR
        {
            public YHR Kind;
            public YHR I() { return Kind; }
            public int Z() { return 3; }
            public uint DL() { return KAR.I("H264"); }
            public string WL() { return "h264"; }
            public string QL() { return "H.264 video"; }
            public int VL() { return 800000; }
            public double BL() { return 12.5; }
            public string FL() { return "fr"; }
        }

        [Fact]
        public void StreamDescriptionsTakeTheEngineValuesAndSubtitleKindsMapToSubPictureKinds()
        {
            var format = new DZR { I = 640, Z = 360, gv = 25.0, DL = 312, LL = 16, WL = 9, QL = 12, gw = KAR.I("YV12") };
            var video = new VideoStreamInfo(new VideoStreamInfo(new EngineStream(), format));
            Assert.Equal(new object[] { 3, "H264", "h264", "H.264 video", 800000, 12.5, 640, 360, 25.0, 312, 16, 9, "YV12", 12 },
                new object[] { video.Id, KAR.Z(video.FourCC), video.CodecName, video.CodecDescription, video.Bitrate, video.Length,
                    video.Width, video.Height, video.FrameRate, video.TotalFrames, video.xratio, video.yratio, KAR.Z(video.Compression), video.BitsDepth });

            var text = new SubtitleStreamInfo(new EngineStream { Kind = YHR.QL });
            Assert.Equal(KHR.DL, text.SubPicType);
            Assert.Equal("H.264 video", text.CodecName);
            Assert.Equal("fr", text.Language);
            Assert.Equal(KHR.Z, new SubtitleStreamInfo(new EngineStream { Kind = YHR.WL }).SubPicType);
            Assert.Equal(KHR.Z, new SubtitleStreamInfo(new EngineStream { Kind = YHR.DL }).SubPicType);
        }
    }
}
