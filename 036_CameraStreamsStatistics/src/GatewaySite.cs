using System;
using System.Net;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// The picture requests' parameters and checks (site; the mobile stream shares the size and
    /// one-frame fields), under the names those processors call them by.
    /// </summary>
    internal abstract partial class VideoRequestProcessorBase
    {
        /// <summary>The asked picture width (the asked height is kept in QualityLevel).</summary>
        protected int ResolutionX;
        /// <summary>Archive playback backwards (isforward=false).</summary>
        protected bool IsReverse;
        /// <summary>One picture is asked, not a stream of them.</summary>
        protected bool IsUseOneFrame;
        /// <summary>A one-picture request has sent its picture: its encoder or archive session is dropped at once.</summary>
        protected bool IsCompleted;

        /// <summary>No stream type asked (029 has no such stream type).</summary>
        protected const StreamTypes NoStreamType = (StreamTypes)(-1);

        /// <summary>The requested channel's settings (null for a channel the config does not know).</summary>
        protected SecChannel ChannelSettings => GetChannelsConfigReader().FindChannelConfig(GetChannelId())?.ChDef;

        /// <summary>The gateway's frame-rate limit caps the asked rate (fps; none asked: the limit).</summary>
        protected void ApplyParameters()
        {
            if (GatewayService.TryGetInstance(out var gateway) && gateway.Settings != null && gateway.Settings.FpsLimit > 0
                && (ChannelNumber <= 0 || ChannelNumber > gateway.Settings.FpsLimit))
                ChannelNumber = gateway.Settings.FpsLimit;
        }

        /// <summary>The log the load-balancing pings report to.</summary>
        protected Frames2.ILogger GetLogWriter() => Imaging.Log.GetMainLogger();

        /// <summary>Back to the start of the request's body, so it can be read again (a redirected request).</summary>
        protected void RewindInputStream()
        {
            var body = GetRequest().GetInputStream();
            if (body.CanSeek)
                body.Position = 0;
        }

        /// <summary>The checks of every picture request: enough memory, and a channel the user may see.</summary>
        protected bool IsValidMultiImageParametrs() => CheckMemResources() && CheckChannel();

        /// <summary>The archive playback's start time, speed and direction.</summary>
        protected bool IsValidCommonArchParametrs()
        {
            if (!ParseSpeedAndTime())
                return false;
            IsReverse = !IsForward;
            return true;
        }

        /// <summary>A picture size is asked whole or not at all: resolutionx and resolutiony together.</summary>
        protected bool IsValidResolutionParametrs()
        {
            if (GetQueryParameters().ContainsKey("resolutionx") == GetQueryParameters().ContainsKey("resolutiony"))
                return true;
            SendError("resolutionx and resolutiony go together");
            return false;
        }

        /// <summary>The user's right for the session's kind: live viewing, or the archive.</summary>
        protected bool IsValidSessionParams() => IsArchive ? CheckArchivePermission() : CheckRealtimePermission();

        /// <summary>The gateway's licence (the licence sub-module's): without one the request is refused.</summary>
        protected bool IsLicenseEnabled()
        {
            if (SdkServerController.Current != null && SdkServerController.Current.IsLicensed())
                return true;
            SendResponse(HttpStatusCode.Forbidden, Language.ErrorMessages.LicenseError());
            return false;
        }
    }

    /// <summary>The roles of a camera's streams (029's provider) and each stream's settings from the channel's config.</summary>
    internal class CameraStreamSettingsProvider : Gardalor.Config.CameraStreams.CameraStreamSettingsProvider
    {
        private readonly IChannelsConfigReader _channelsConfigReader;

        public CameraStreamSettingsProvider(IChannelsConfigReader channelsConfigReader) : base(channelsConfigReader)
        {
            _channelsConfigReader = channelsConfigReader;
        }

        /// <summary>The stream's settings, or the defaults of its type where the channel has none.</summary>
        public CameraStreamSettings GetStreamSettings(Guid channelId, StreamTypes streamType)
        {
            var config = _channelsConfigReader.FindChannelConfig(channelId);
            CameraStreamSettings settings = null;
            if (config?.ChDef?.StreamsSettings != null)
                config.ChDef.StreamsSettings.TryGetValue(streamType, out settings);
            return settings ?? new CameraStreamSettings(streamType);
        }
    }

    internal static class StreamSettingsExtensions
    {
        public static CameraStreamSettings GetStreamSettings(this ICameraStreamSettingsProvider provider, Guid channelId, StreamTypes streamType)
        {
            return ((CameraStreamSettingsProvider)provider).GetStreamSettings(channelId, streamType);
        }
    }
}
