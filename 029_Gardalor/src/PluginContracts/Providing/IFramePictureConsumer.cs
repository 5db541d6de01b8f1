using PluginContracts;

namespace MelteRo.Providing
{
    /// <summary>
    /// A real-time frame analyst that works on the frame's picture too: the server gives it each
    /// decoded picture (24-bit BGR) just before the frame it belongs to.
    /// </summary>
    public interface IFramePictureConsumer
    {
        void UsePicture(ImageFrame picture);
    }
}
