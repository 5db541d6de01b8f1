using System.Drawing;
using Gardalor.Common;
using Gardalor.Services;

namespace AnalyseTools.Entities
{
    /// <summary>
    /// The server's picture scaler as the analyst asks for it.
    /// </summary>
    public interface IImageResizer : IImageScaler
    {
        ImageData ScaleImage(ImageData image, Size size, ScaleQuality quality);
    }
}
