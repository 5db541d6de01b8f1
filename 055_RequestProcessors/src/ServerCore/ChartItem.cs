using System.Drawing;
using System.IO;
using ColorTools;

namespace ServerCore
{
    /// <summary>One chart of a chart report as the mail sender reads it: its size, its picture (PNG bytes) and its caption.</summary>
    public class ChartItem
    {
        private readonly ImageData _image;

        private ChartItem(ImageData image)
        {
            _image = image;
        }

        public static explicit operator ChartItem(ImageData image) => new ChartItem(image);

        public Size GetSize() => _image.GetSize();

        public byte[] GetBytes() => _image.GetBytes();

        public string GetName() => _image.GetName();
    }
}

namespace RequestProcessors
{
    /// <summary>The file sender's names for a chart's size, caption and picture bytes.</summary>
    public static class ChartImageDataExtensions
    {
        public static Size GetImage(this ImageData image) => image.GetSize();

        public static string GetTitle(this ImageData image) => image.GetName();

        public static byte[] GetTimeZoneInfoId(this ImageData image) => image.GetBytes();
    }

    /// <summary>A chart's picture from its image bytes, at the chart's size.</summary>
    public static class ChartImageRenderer
    {
        public static Bitmap CreateImage(int width, int height, byte[] data)
        {
            using (var stream = new MemoryStream(data))
            using (var image = Image.FromStream(stream))
                return new Bitmap(image, width, height);
        }
    }
}
