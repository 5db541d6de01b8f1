/*
 * Answers a camera details request by looking up the requested channel in the current config,
 * checking that the calling user may see it, and returning its people counter settings inside a
 * camera DTO. A missing channel raises not-found before the permission check runs, so an unknown
 * id gives not-found even to a user with no channel access.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Api.Dto;

namespace AnalystConfiguration {
    internal class CameraDetailsRequest : AccessRules.RestRequestHandler {
        private readonly Guid _cameraId;
        private readonly IAppServiceHost _serviceHost;

        public CameraDetailsRequest(Guid cameraId, IAppServiceHost serviceHost) {
            _cameraId = cameraId;
            _serviceHost = serviceHost;
        }

        public override object GetResponse()
        {
            var config = _serviceHost.VideowallConfigStore().GetConfig();
            var channel = config.ChannelsConfig.GetChannel(_cameraId);
            if (channel == null) {
                throw new RestNotFoundException();
            }

            var availableChannelIds = GetRequestIdentity().GetUser().GetAvailableChannelIds();
            // Access is granted only when the requested id is among the user's available channel
            // ids; an empty list always gives forbidden.
            var restAllowed = availableChannelIds.Any<Guid>(new Func<Guid, bool>(IsRequestedCamera));
            if (!restAllowed) {
                throw new RestForbiddenException();
            }
            var channelsProvider = new PeopleCounterMapper();
            var peopleCounterSettings = channelsProvider.GetRestSettings(channel);
            var analyticsSettings = new RestAnalyticsSettings {
                PeopleCounterSettings = peopleCounterSettings
            };

            return new RestClientCamera { AnalyticsSettings = analyticsSettings };
        }
        
        private bool IsRequestedCamera(Guid channelId) {
            return channelId == _cameraId;
        }
    }
}
