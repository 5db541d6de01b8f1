using System;
using Gardalor.Config;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    /// <summary>Context of the analytics mapping (nothing beyond the channel and its bindings).</summary>
    public class AnalyzeMapperContext
    {
    }

    /// <summary>
    /// Between a channel's analytics settings and their REST form: motion detector on/off and
    /// whether the analytics run on a remote video-analytics server.
    /// </summary>
    public class AnalyzeSettingsMapper
    {
        private readonly AnalyzeMapperContext _context;

        public AnalyzeSettingsMapper(AnalyzeMapperContext context)
        {
            _context = context;
        }

        public RestAnalyzeSettings ToAnalyzeSettings(SecChannel channel, ChannelBindings bindings)
        {
            return new RestAnalyzeSettings
            {
                MotionDetectorEnabled = channel.IsMotionDetectorEnabled,
                IsUseRemoteVideoAnalyticsServer = bindings != null && bindings.VideoAnalyticsServerId != Guid.Empty && bindings.VideoAnalyticsServerId != bindings.ServerId
            };
        }

        /// <summary>Takes the fields the request sets; the others stay as they are.</summary>
        public void ApplyAnalyzeSettings(SecChannel channel, ChannelBindings bindings, RestAnalyzeSettings settings, bool isStreamAvailable)
        {
            if (settings == null)
                return;
            if (settings.MotionDetectorEnabled.HasValue)
                channel.IsMotionDetectorEnabled = settings.MotionDetectorEnabled.Value;
            if (settings.AnalyzeStreamType.HasValue && !isStreamAvailable)
                throw new Gardalor.Rest.Exceptions.RestParsingException("value of AnalyzeStreamType is incorrect. The stream is not available");
            if (settings.IsUseRemoteVideoAnalyticsServer == false && bindings != null)
                bindings.VideoAnalyticsServerId = bindings.ServerId;
        }
    }
}
