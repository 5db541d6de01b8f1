/*
 * Turns HLS request parameters into ChannelParameters for frame interval calculation.
 */
using Gardalor.Config;

namespace CameraStreamsStatistics
{
    internal static class ChannelRequestExtensions
    {
        public static ChannelParameters ToChannelParameters(this HlsParameters hlsParameters)
        {
            var parameters = new ChannelParameters();

            // Archive mode becomes the GOP flag and archive speed the GOP length. The forward
            // direction becomes the key-frame-only flag, so any forward archive request counts as
            // key-frame-only.
            parameters.SetUsesGop(hlsParameters.IsArchiveMode);
            parameters.SetGopLength(hlsParameters.ArchiveSpeed);
            parameters.SetChannelId(hlsParameters.ChannelId);
            parameters.SetUser(hlsParameters.User);
            parameters.SetStreamType(hlsParameters.StreamType.ToVideoChannelStreamType());
            parameters.SetIsKeyFrameOnly(hlsParameters.ArchiveIsForward);

            return parameters;
        }
    }
}
