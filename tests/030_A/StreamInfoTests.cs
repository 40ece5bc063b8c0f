using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using A;
using Xunit;

namespace Tests
{
    public class StreamInfoTests
    {
        // An engine media stream as the engine would describe it, its format in native memory.
        private class EngineStream : XMR
        {
            public YHR Kind;
            public IntPtr Format;
            public YHR I() { return Kind; }
            public int Z() { return 3; }
            public uint DL() { return KAR.I("H264"); }
            public string WL() { return "h264"; }
            public string QL() { return "H.264 video"; }
            public int VL() { return 800000; }
            public double BL() { return 12.5; }
            public string FL() { return "fr"; }
            public IntPtr PL() { return Format; }
            public IntPtr OL() { return Format; }
        }

        private class EngineList : JIR
        {
            public XMR[] Streams;
            public int I() { return Streams.Length; }
            public XMR Z(int index) { return Streams[index]; }
        }

        private static IntPtr Native<T>(T format)
        {
            IntPtr memory = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            Marshal.StructureToPtr(format, memory, false);
            return memory;
        }

        // An engine graph that answers its duration and records the play range and the seek
        // position it is given.
        private class EngineGraph : DIR
        {
            public string Range;
            public double Position = -1.0;
            public void I(NMR port) { }
            public void Z(NMR port) { }
            public double DL() { return 60.0; }
            public void LL(double start, double stop) { Range = start + "-" + stop; }
            public void WL(SIR callback, IntPtr parameter) { }
            public LIR QL() { return null; }
            public void VL() { }
            public void OL() { }
            public void PL(bool wait) { }
            public void SL(bool wait) { }
            public void XL(double position, bool fast) { Position = position; }
            public void NL() { }
            public void HL(BIR rate, string direction) { }
            public void TL(bool mute) { }
        }

        private class Source : BJR, VJR, IDisposable
        {
            public bool Released;
            public NMR PL { get { return null; } }
            public NMR SL { get { return null; } }
            public void Dispose() { Released = true; }
        }

        // A media graph over the engine graph, as its constructor leaves it, in the given state.
        private static MediaGraph Graph(EngineGraph engine, XAR state, Source video, Source sound)
        {
            MediaGraph graph = (MediaGraph)FormatterServices.GetUninitializedObject(typeof(MediaGraph));
            BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(MediaGraph).GetField("m_graph", field).SetValue(graph, engine);
            typeof(MediaGraph).GetField("m_events", field).SetValue(graph, new EventHandlerList());
            typeof(MediaGraph).GetField("m_state", field).SetValue(graph, state);
            typeof(MediaGraph).GetField("m_source", field).SetValue(graph, video);
            typeof(MediaGraph).GetField("m_sound", field).SetValue(graph, sound);
            return graph;
        }

        [Fact]
        public void StreamListsReadEachStreamsFormatAndSubtitleKindsMapToSubPictureKinds()
        {
            IntPtr video = Native(new DZR { I = 640, Z = 360, gv = 25.0, DL = 312, LL = 16, WL = 9, QL = 12, gw = KAR.I("YV12") });
            IntPtr audio = Native(new CHR { I = 44100, Z = 2, DL = 16, LL = 176400 });
            try
            {
                var list = new EngineList { Streams = new XMR[] { new EngineStream { Kind = YHR.DL, Format = video }, new EngineStream { Kind = YHR.LL, Format = audio } } };
                var videos = new VideoStreamCollection(list);
                var audios = new AudioStreamCollection(list);

                HJR first = videos[0];
                Assert.Null(videos[1]);
                Assert.Null(audios[0]);
                Assert.Equal(new object[] { 3, "H264", "h264", "H.264 video", 800000, 12.5, 640, 360, 25.0, 312, 16, 9, "YV12", 12 },
                    new object[] { first.Id, KAR.Z(first.FourCC), first.CodecName, first.CodecDescription, first.Bitrate, first.Length,
                        first.Width, first.Height, first.FrameRate, first.TotalFrames, first.xratio, first.yratio, KAR.Z(first.Compression), first.BitsDepth });
                Assert.Equal(new[] { 44100, 2, 16, 176400 }, new[] { audios[1].SampleRate, audios[1].Channels, audios[1].BitSperSample, audios[1].ByteSperSecond });
            }
            finally
            {
                Marshal.FreeHGlobal(video);
                Marshal.FreeHGlobal(audio);
            }

            var text = new SubtitleStreamInfo(new EngineStream { Kind = YHR.QL });
            Assert.Equal(KHR.DL, text.SubPicType);
            Assert.Equal("H.264 video", text.CodecName);
            Assert.Equal("fr", text.Language);
            Assert.Equal(KHR.Z, new SubtitleStreamInfo(new EngineStream { Kind = YHR.WL }).SubPicType);
            Assert.Equal(KHR.Z, new SubtitleStreamInfo(new EngineStream { Kind = YHR.DL }).SubPicType);
        }

        [Fact]
        public void ImageBuffersFromBitmapsHoldTheBottomRowFirst()
        {
            using (Bitmap bitmap = new Bitmap(1, 2, PixelFormat.Format32bppArgb))
            {
                bitmap.SetPixel(0, 0, Color.Red);
                bitmap.SetPixel(0, 1, Color.Blue);
                HMR buffer = new VNR(1, 1, PixelFormat.Format32bppArgb, 4, new byte[4]).FromBitmap(bitmap);
                byte[] rows = new byte[8];
                Marshal.Copy(buffer.DW(), rows, 0, 8);
                Assert.Equal(new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 }, rows);
                // Read back from the native buffer (bottom-up, so a negative stride) into a new one.
                Marshal.Copy(((HMR)PNR.I(buffer).I()).DW(), rows, 0, 8);
                Assert.Equal(new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 }, rows);
            }
        }

        [Fact]
        public void ClosingReleasesSeparateVideoAndSoundSources()
        {
            Source video = new Source(), sound = new Source();
            Graph(new EngineGraph(), XAR.Z, video, sound).Close();
            Assert.True(video.Released);
            Assert.True(sound.Released);
        }

        [Fact]
        public void PlayingFromAStartToTheEndSetsThatRangeOnTheGraph()
        {
            EngineGraph engine = new EngineGraph();
            MediaGraph graph = Graph(engine, XAR.WL, null, null);
            graph.Play(10.0, 0.0);
            Assert.Equal("10-60", engine.Range);
            Assert.Equal(XAR.DL, graph.State);
        }

        [Fact]
        public void SeekingToAPercentageSeeksToThatShareOfTheDuration()
        {
            EngineGraph engine = new EngineGraph();
            Graph(engine, XAR.DL, null, null).SeekPercent(50.0, true);
            Assert.Equal(30.0, engine.Position);
        }
    }
}
