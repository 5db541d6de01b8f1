/*
 * Serves the root of the channel tree: a GET with no channel id returns the manufacturer list
 * built by the injected builder, and a request with any specific channel id is answered with not
 * found.
 */
using System;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;

namespace AnalystConfiguration
{
    class RootChannelEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly Guid _channelId;
        private readonly ManufacturerListBuilder _manufacturerListBuilder;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public RootChannelEndpoint( Guid channelId, ManufacturerListBuilder manufacturerListBuilder )
        {
            _channelId = channelId;
            _manufacturerListBuilder = manufacturerListBuilder;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override object Get( CommonConfig commonConfig )
        {
            // A non-empty id is not handled here, so only the bare root address yields data; other
            // verbs fall back to the base not-found responses.
            if ( _channelId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            return _manufacturerListBuilder.BuildManufacturers();
        }
        #endregion // Methods
    }
}
