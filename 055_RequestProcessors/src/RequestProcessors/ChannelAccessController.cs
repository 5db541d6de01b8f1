/*
 * Answers stream, access and format questions for the streaming side, limited to channels bound to
 * the server id given at construction. Channel lookups go through the channels config reader and
 * are filtered by IsLocalChannel; TryGetStream and RemoveStream then pass the found channel
 * through IsStreamAvailable. User checks are delegated to the authorizator. LoadServersConfig
 * caches the servers config in static fields that every instance shares and refreshes it when its
 * interval has elapsed.
 */
using System;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Logging;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    internal class ChannelAccessController : IStreamRegistry
    {
        /// <summary>
        /// Static together with lastRefreshTime, so every instance shares one cached servers config
        /// and one refresh clock.
        /// </summary>
        private static ServersConfig serversConfig;
        private static Int32? lastRefreshTime;
        private readonly IAuthorizator authorizator;
        private readonly IChannelsConfigReader channelsConfigReader;
        private readonly IServersConfigReader serversConfigReader;
        private readonly Guid serverId;
        private readonly Boolean isEnabled;
        private readonly Boolean isRecording;
        private readonly Int32 channelCount;

        /// <summary>
        /// Arguments in order: enabled flag, authorizator, channels and servers config readers,
        /// recording flag, channel count, and the id of this server that IsLocalChannel compares
        /// against.
        /// </summary>
        public ChannelAccessController(Boolean c, IAuthorizator d, IChannelsConfigReader f, IServersConfigReader p, Boolean r, Int32 s, Guid t)
        {
            isEnabled = c;
            authorizator = d;
            channelsConfigReader = f;
            serversConfigReader = p;
            isRecording = r;
            channelCount = s;
            serverId = t;
        }

        public Boolean IsConnected()
        {
            return AnalyticsFeatureSwitch.IsActive();
        }

        public Boolean IsEnabled()
        {
            return isEnabled;
        }

        public Boolean IsRecording()
        {
            return isRecording;
        }

        public Int32 ChannelCount()
        {
            return channelCount;
        }

        public ChannelInfo2 FindStream(Guid c)
        {
            var chCfg = channelsConfigReader.FindChannelConfig(c);
            // A channel that exists but is bound to another server is treated like an unknown id
            // and yields null.
            if (chCfg != null && IsLocalChannel(chCfg))
            {
                return chCfg?.ChDef;
            }

            return null;
        }

        public ChannelInfo2 FindStream(Int32 c)
        {
            // The number is a zero-based position among local channels in the reader's order: with
            // configs A (local), B (remote), C (local), 1 gives C, while out-of-range or negative
            // numbers give null through ElementAtOrDefault.
            var chCfg = channelsConfigReader.GetAllConfigs().Where(IsLocalChannel).ElementAtOrDefault(c);
            return chCfg?.ChDef;
        }

        public User Authenticate(String c, String d)
        {
            var authInfo = new AuthInfo { UserName = c, Password = d, IsExternalUser = false };
            return authorizator.TryGetAuthenticatedUser(authInfo);
        }

        public Boolean SetUserAccess(User c, Guid d, Boolean f)
        {
            var chCfg = channelsConfigReader.FindChannelConfig(d);
            // The result is true for an unknown or non-local channel; otherwise it is true when
            // the user lacks the archive right (f true) or the real-time right (f false) for that
            // channel.
            if (chCfg == null || !IsLocalChannel(chCfg))
            {
                return true;
            }

            return f ? !authorizator.IsGrantedArchiveForUser(c, d) : !authorizator.IsGrantedRtForUser(c, d);
        }

        public VideoStreamFormats GetVideoFormats(ChannelInfo2 c, StreamTypes d)
        {
            // MJPEG is the fallback when the channel is null or its source is not a SecChannel.
            var result = VideoStreamFormats.MJPEG;
            if (!(c?.Source is SecChannel dvrChannel))
            {
                return result;
            }

            // A channel without settings for the requested stream type (the server's config keeps none for
            // its channels): the format of the frames its running stream sends (MJpeg when none come).
            if (dvrChannel.StreamsSettings == null || !dvrChannel.StreamsSettings.TryGetValue(d, out var streamSettings) || streamSettings.Parameters == null)
            {
                return LiveStreamFormat.Read(dvrChannel.Id, d, 5000) ?? result;
            }
            // Explicit stream parameters take precedence over reading the live stream.
            result = streamSettings.Parameters.StreamFormat;
            return result;
        }

        public Boolean TryGetStream(RequestParameters c, out ChannelInfo2 d)
        {
            // A channel number in the request takes priority over the channel id.
            d = c.GetChannelNumber().HasValue ? FindStream(c.GetChannelNumber().Value) : FindStream(c.ChannelId);
            return IsStreamAvailable(d);
        }

        public Boolean RemoveStream(Int32 c)
        {
            // Looks the channel up by position and reports whether it is available, the same check
            // that TryGetStream makes.
            var d = FindStream(c);
            return IsStreamAvailable(d);
        }

        public Boolean RemoveStream(Guid c)
        {
            var d = FindStream(c);
            return IsStreamAvailable(d);
        }

		public ServersConfig LoadServersConfig()
		{
			bool result = TimeHelper.IsIntervalElapsed(ref lastRefreshTime, 600000.0, true);
			if (result)
			{
			    // Refresh servers list each 10 min
				serversConfig = serversConfigReader.GetConfig();
			}
			return serversConfig;
		}

        /// <summary>
        /// Checks run in order: the channel was found, it is not disabled, and IsConnected reports
        /// false; only the first two log a reason.
        /// </summary>
        private Boolean IsStreamAvailable(ChannelInfo2 c)
        {
            if (c == null)
            {
                MediaLog.LogDebugTrace("Incorrect channelid.");
                return false;
            }

            if (c.IsDisabled)
            {
                MediaLog.LogDebugTrace("Channel is disabled.");
                return false;
            }

            if (IsConnected())
            {
                return false;
            }

            return true;
        }

        private Boolean IsLocalChannel(ChannelFullConfig c)
        {
            // A channel no binding names is the single server's own (045 runs it here).
            return c.Bindings == null || c.Bindings.ServerId == serverId;
        }
    }
}
