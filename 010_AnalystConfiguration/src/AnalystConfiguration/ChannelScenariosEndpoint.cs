/*
 * Exposes the scenario list of a single channel over REST. GET converts the channel's scenarios
 * through the mapper, and PUT deserializes a JSON array of scenarios and hands it to the same
 * mapper to apply. Both verbs first resolve the channel from the id given at construction, so a
 * request without an id, or for an unknown channel, ends in a not-found error before any mapping
 * happens.
 */
using System;
using System.Collections.Generic;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Configure.Objects.Channels.Scenarios;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    class ChannelScenariosEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly Guid _channelObjectId;
        private readonly ScenarioChannelMapper _get;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public ChannelScenariosEndpoint( Guid channelObjectId, ScenarioChannelMapper get )
        {
            _channelObjectId = channelObjectId;
            _get = get;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override object Get( CommonConfig commonConfig )
        {
            // An empty id means the request named no channel, and it is treated the same as an
            // unknown one.
            if ( _channelObjectId == Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var channel = commonConfig.ChannelsConfig.GetChannel( _channelObjectId );
            if ( channel == null ) {
                throw new RestNotFoundException();
            }

            return _get.ToRestScenarios( channel );
        }

        public override object Put( CommonConfig commonConfig, string contentJson )
        {
            if ( _channelObjectId == Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var channel = commonConfig.ChannelsConfig.GetChannel( _channelObjectId );
            if ( channel == null ) {
                throw new RestNotFoundException();
            }

            // The body must be a JSON array; the mapper receives the list unchanged, together with
            // the resolved channel.
            var restScenarios = JsonConvert.DeserializeObject<List<RestScenario>>( contentJson );
            _get.ApplyScenarios( channel, restScenarios );

            // An empty string is returned as the response content after a successful apply.
            return string.Empty;
        }
        #endregion // Methods
    }
}
