using Gardalor.Common;

namespace FrameProcessing
{
    /// <summary>
    /// The server services a detector gets for its channel: the frame resizer and the channels.
    /// </summary>
    public class FrameSource
    {
        private readonly IImageScaler _scaler;
        private readonly IChannelDirectory _channels;

        public FrameSource(IImageScaler scaler, IChannelDirectory channels)
        {
            _scaler = scaler;
            _channels = channels;
        }

        public ModuleHost.ImageResizer GetImageResizer() => new ModuleHost.ImageResizer(_scaler);

        public IChannelDirectory GetChannels() => _channels;
    }
}
