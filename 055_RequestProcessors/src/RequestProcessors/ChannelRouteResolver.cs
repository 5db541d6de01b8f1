/*
 * Maps REST paths of the form /api/channels[/{id}[/status]] to channel handlers. Each call reads
 * the single-server config first and then matches the path with a regex. A bare channel path, or
 * one with an id, yields a ChannelDescriptionHandler, and the status suffix yields a
 * ChannelStatusHandler; both get builders created once in the constructor.
 */
using System;
using System.Text.RegularExpressions;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Rest.Exceptions;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    internal class ChannelRouteResolver : IRestMessageUriRouter, IAnalyticsLifecycle
    {
        private readonly ChannelDescriptionBuilder channelDescriptionBuilder;
        private readonly ChannelStatusBuilder channelStatusBuilder;
        private readonly ISingleServerConfigReader configReader;

        public ChannelRouteResolver(ApiClientFactory apiClientFactory, IRtChannelsProvider rtChannelsProvider, ISingleServerConfigReader c)
        {
            configReader = c;

            // The mappers and builders are built once here and reused by every handler this
            // resolver returns.
            var analyzeSettingsMapper = new AnalyzeSettingsMapper(new MotionDetectorMapper());
            var connectionSettingsMapper = new ConnectionSettingsMapper();
            var archiveSettingsMapper = new ArchiveSettingsMapper();

            channelDescriptionBuilder = new ChannelDescriptionBuilder(connectionSettingsMapper, archiveSettingsMapper, analyzeSettingsMapper);

            channelStatusBuilder = new ChannelStatusBuilder(apiClientFactory, rtChannelsProvider);
        }

        public bool TryResolveRoute(string c, out RequestProcessors.RestHandlerBase d)
        {
            d = null;

            // The config is read before the path is matched, so a missing config throws
            // RestUnknownException even for paths that are not channel paths.
            var config = configReader.TryGetSingleServerConfig();
            CommonConfig cfg = config?.Config;
            if (cfg == null)
            {
                throw new RestUnknownException("Can't get config");
            }

            Match r = new Regex("\\/api\\/(?<entityNameFirstLevel>[\\w_-]+)(\\/(?<specificEntityIdFirstLevel>[\\w_-]+)(\\/(?<entityNameSecondLevel>[\\w_-]+))?)?").Match(c);

            String entityNameFirstLevelParameter = r.Groups["entityNameFirstLevel"].Value;
            // An id that is present but is not a GUID ends routing with false; a missing id is
            // allowed.
            if (!TryParseChannelId(r.Groups["specificEntityIdFirstLevel"].Value, out Guid channelId))
            {
                return false;
            }

            String entityNameSecondLevelParameter = r.Groups["entityNameSecondLevel"].Value;


            if (entityNameFirstLevelParameter != "channels")
            {
                return false;
            }

            if (String.IsNullOrEmpty(entityNameSecondLevelParameter))
            {
                d = new ChannelDescriptionHandler(channelId, channelDescriptionBuilder, cfg);
                return true;
            }

            // Any other second-level name, such as /api/channels/{id}/events, is left for other
            // routers.
            if (entityNameSecondLevelParameter != "status")
            {
                return false;
            }

            d = new ChannelStatusHandler(channelId, channelStatusBuilder, cfg);
            return true;
        }

        private static bool TryParseChannelId(String c, out Guid d)
        {
            d = Guid.Empty;
            // An empty segment counts as success with Guid.Empty, so /api/channels reaches
            // ChannelDescriptionHandler with an empty id.
            return String.IsNullOrEmpty(c) || Guid.TryParse(c, out d);
        }
    }
}
