using System.Drawing;
using Gardalor.Common;
using Gardalor.Services;

namespace ModuleHost
{
    /// <summary>
    /// Resizes frames through the server's image scaler.
    /// </summary>
    public sealed class ImageResizer
    {
        private readonly IImageScaler _scaler;

        public ImageResizer(IImageScaler scaler)
        {
            _scaler = scaler;
        }

        public IImageScaler Scaler => _scaler;

        public FrameData Resize(FrameData source, Size size, ScaleQuality quality) => _scaler.Resize(source, size, quality);
    }
}
