using SolroTor;
using WsMultimedia;
using Xunit;

namespace Tests
{
    public class PlayPropsTests
    {
        private class Sample : IWsMediaSample
        {
            public int Width;
            public int GetWidth() { return Width; }
            public int GetHeight() { return 240; }
        }

        [Fact]
        public void StreamChoicesBecomeASelectionOnlyWhenSetAndAnOverlayShowsOnlyWithAnImageAndOpacity()
        {
            var video = new WsApiPlayVideoVideoProps();
            Assert.Null(video.CreateStreamSelection());
            video.SubStreamID = 2;
            video.StreamID = 5;
            WsApiStreamSelection selection = video.CreateStreamSelection();
            Assert.Equal(new[] { 0, 5, 2 }, new[] { selection.ProgramID, selection.StreamID, selection.SubStreamID });
            Assert.False(selection.DirectCopy);
            Assert.Null(new WsApiPlayVideoAudioProps().CreateStreamSelection());
            Assert.True(new WsApiPlayVideoAudioProps { DirectCopy = true }.CreateStreamSelection().DirectCopy);

            var overlay = new WsApiCompositionOverlay { Opacity = 50 };
            Assert.False(overlay.IsVisible());
            overlay.Image = WsApiSampleImage.FromSample(new Sample { Width = 0 });
            Assert.False(overlay.IsVisible());
            overlay.Image = WsApiSampleImage.FromSample(new Sample { Width = 320 });
            Assert.True(overlay.IsVisible());
            overlay.Opacity = 0;
            Assert.False(overlay.IsVisible());
        }
    }
}
