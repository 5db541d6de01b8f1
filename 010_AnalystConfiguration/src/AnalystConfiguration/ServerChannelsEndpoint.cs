/*
 * Lists the channels of one server. A GET needs a server id that exists in the configuration and
 * no channel id, and it returns one summary per channel of that server.
 */
using System;
using System.Linq;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;

namespace AnalystConfiguration
{
    #region ServerChannelsEndpoint
    class ServerChannelsEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly Guid _serverId;
        private readonly Guid _channelId;
        private readonly ChannelRestController _cameraToRest;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public ServerChannelsEndpoint( Guid serverId, Guid channelId, ChannelRestController camToRest )
        {
            _serverId = serverId;
            _channelId = channelId;
            _cameraToRest = camToRest;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override object Get( CommonConfig commonConfig )
        {
            // The three checks run in order, so an empty or unknown server is reported as not
            // found before the channel id is looked at.
            if ( _serverId == Guid.Empty ) {
                throw new RestNotFoundException();
            }

            if ( !commonConfig.HasServer( _serverId ) ) {
                throw new RestNotFoundException();
            }

            if ( _channelId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            // Each channel is summarised by its id through the controller, and the result is
            // materialized into a list before it is returned.
            return commonConfig.GetServerChannels( _serverId )
                               .Select( secChannel => _cameraToRest.GetChannelSummary( commonConfig, secChannel.Id ) ).ToList();
        }
        #endregion // Methods
    }
    #endregion // ServerChannelsEndpoint
}
