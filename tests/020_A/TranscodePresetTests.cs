using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class TranscodePresetTests
    {
        [Fact]
        public void AJobsOptionsCopyThePresetAndNameTheOutputFromInputAndPresetExtension()
        {
            var preset = new MNS { FormatExt = ".mp4", FileFourCC = KAR.I("mp42"), VideoEncoder = KAR.I("avc1"), VideoBitrate = 345600 };
            var options = new RNS(preset) { OutputLocation = Path.Combine(Path.GetTempPath(), "out") };
            var copy = new RNS(options);
            copy.EncodeParams.VideoBitrate = 1;

            Assert.Equal(345600, options.EncodeParams.VideoBitrate);
            Assert.Equal("mp42", KAR.Z(copy.EncodeParams.FileFourCC));

            var task = new TranscodeTask(Path.Combine("in", "clip.avi"), copy);
            Assert.Equal(Path.Combine(Path.GetTempPath(), "out", "clip.mp4"), task.OutputName);
        }
    }
}
