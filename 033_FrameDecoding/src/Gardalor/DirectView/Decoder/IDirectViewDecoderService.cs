/*
 * A decoder extension that returns a device buffer for a requested viewport rectangle.
 */
namespace Gardalor.DirectView.Decoder
{
    public interface IDirectViewDecoderService : IDecoderExtension
    {
        Gardalor.DirectView.Base.IDirectViewDeviceBuffer QueryFrame(System.Windows.Int32Rect viewPortRect);
    }
}
