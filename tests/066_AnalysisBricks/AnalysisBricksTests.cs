using System.Linq;
using Analysis.Base;
using Analysis.Bricks;
using Xunit;

namespace Tests.AnalysisBricks
{
    public class AnalysisBricksTests
    {
        // BGR picture: left half blue, right half green.
        private static byte[] TwoColours(int width, int height)
        {
            var data = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = (y * width + x) * 3;
                    if (x < width / 2) data[o] = 200; else data[o + 1] = 200;
                }
            return data;
        }

        [Fact]
        public void KMeanExtractorReturnsTheColoursAroundThePoints()
        {
            using (var extractor = new CVKMeanColorExtractor())
            using (var image = new SafeImage(TwoColours(40, 40), 40, 40, 120))
            using (var points = new SafePointArray(new[] { new RelPoint { X = 0.2f, Y = 0.5f }, new RelPoint { X = 0.8f, Y = 0.5f } }))
            using (var data = new SafeKMeanData(image, points))
            {
                extractor.Initialize(default(KMeanOptions));
                var result = (SafeKMeanResult)extractor.Process(data);
                var colours = Enumerable.Range(0, result.ColorCount).Select(i => result[i]).ToList();
                Assert.Contains(colours, c => c.B > 0.7f && c.G < 0.1f && c.R < 0.1f);
                Assert.Contains(colours, c => c.G > 0.7f && c.B < 0.1f && c.R < 0.1f);
                extractor.DisposeResult(result);
            }
        }

        [Fact]
        public void BlurScoreIsHigherForSharpPicture()
        {
            var flat = new byte[32 * 32 * 3];
            var edges = TwoColours(32, 32);
            using (var processor = new CVVoLProcessor())
            {
                processor.Initialize(default(ProcessOptions));
                float Score(byte[] pixels)
                {
                    using (var image = new SafeImage(pixels, 32, 32, 96))
                    using (var input = new SafeVoLInputData(image))
                        return ((SafeVoLOutputData)processor.Process(input)).Variance;
                }
                Assert.Equal(0f, Score(flat));
                Assert.True(Score(edges) > 0f);
            }
        }

        [Fact]
        public void SettingsMapQualityAndSensitivity()
        {
            Assert.Equal(new System.Drawing.Size(427, 240), SettingsUtils.GetPictureSize(1280, 720, SceneQuality.Low));
            Assert.Equal(new System.Drawing.Size(1280, 720), SettingsUtils.GetPictureSize(1280, 720, SceneQuality.Original));
            Assert.Throws<System.ArgumentException>(() => SettingsUtils.GetCoercedSize(SceneQuality.Original));
            Assert.Equal(0.5f, SettingsUtils.SensitivityValue(DetectionSensitivity.Medium));
            Assert.True(SettingsUtils.RectInRange(new System.Windows.Rect(0, 0, 0.25, 0.16), 0.2, 0.3));
        }
    }
}
