using System;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    /// The device types of the generic camera, as the plug-in offers them to the server: a camera
    /// over RTSP (main and second stream at the address's media path) and a camera over HTTP MJPEG;
    /// both with the CGI PTZ when the channel has PTZ and the CGI speaker (G.711 mu-law). A channel of one of these types gets its frame
    /// channel from the callback registered with its formats.
    /// </summary>
    public static class GenericDeviceTypes
    {
        public static readonly Guid RtspCamera = new Guid("6E1D2A4C-3B7F-4C58-9A0E-2F5B8D7C1A01");

        public static readonly Guid MjpegCamera = new Guid("6E1D2A4C-3B7F-4C58-9A0E-2F5B8D7C1A02");

        public static void Register(IPluginHost host)
        {
            host.AddSupportedFormats(RtspCamera, new[] { VideoStreamFormats.H264, VideoStreamFormats.Hevc, VideoStreamFormats.MPEG4_Part2, VideoStreamFormats.MJPEG },
                NetworkConnectionTypes.RTPoverTCP, CreateRtspChannel);
            host.AddSupportedFormats(MjpegCamera, new[] { VideoStreamFormats.MJPEG }, NetworkConnectionTypes.HTTP, CreateMjpegChannel);
        }

        private static IFrameChannel CreateRtspChannel(ConnectionParameters connection, SubStreamParameters[] subStreams)
        {
            StreamingChannel channel = Create(connection, subStreams);
            channel.ChannelTypeMap[ChannelStreamTypes.MainVideo] = typeof(GenericRtspCamera);
            channel.ChannelTypeMap[ChannelStreamTypes.AlternativeVideo] = typeof(GenericRtspCamera);
            return channel;
        }

        private static IFrameChannel CreateMjpegChannel(ConnectionParameters connection, SubStreamParameters[] subStreams)
        {
            StreamingChannel channel = Create(connection, subStreams);
            channel.ChannelTypeMap[ChannelStreamTypes.MainVideo] = typeof(GenericMjpegCamera);
            return channel;
        }

        private static StreamingChannel Create(ConnectionParameters connection, SubStreamParameters[] subStreams)
        {
            StreamingChannel channel = new StreamingChannel(connection, subStreams ?? new SubStreamParameters[0]);
            channel.ChannelTypeMap[ChannelStreamTypes.OutputSound] = typeof(GenericHttpSoundOutput);
            channel.OutputSoundCodec = new Gardalor.IpDevices.OutputSoundCodecs.G711UOutputSoundCodec();
            if (connection != null && connection.IsPTZ)
            {
                channel.PtzFeature = new GenericCgiPtz(connection);
            }

            return channel;
        }
    }
}
