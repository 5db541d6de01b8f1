/*
 * Manages the security objects of the channel configuration. GET returns one object, falling back
 * to the root object when no id was given. POST and PUT accept a JSON array only on the collection
 * address and apply each entry through the mapper, and DELETE removes the object named in the
 * address. Entries are checked and applied one at a time, so when a later entry fails, earlier
 * ones in the same request have already been applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Configure.Objects.Channels;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    #region SecObjectsEndpoint
    class SecObjectsEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly Guid _secobjectId;
        private readonly ChannelConfigMapper _handler;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public SecObjectsEndpoint( Guid secobjectId, ChannelConfigMapper handler )
        {
            _secobjectId = secobjectId;
            _handler = handler;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override object Get( CommonConfig commonConfig )
        {
            // Example: a GET with an empty id builds the root security object, while any other id
            // is passed to the mapper as it is.
            Guid id = ( _secobjectId == Guid.Empty ) ? commonConfig.ChannelsConfig.RootSecObject.Id : _secobjectId; 
            return _handler.BuildSecObject( commonConfig, id );
        }

        public override object Post( CommonConfig commonConfig, string contentJson )
        {
            if ( _secobjectId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var secObjects = JsonConvert.DeserializeObject<List<RestSecObject>>( contentJson );
            if ( !secObjects.Any() ) {
                throw new RestParsingException( "no secobjects to add" );
            }

            foreach ( RestSecObject secObject in secObjects ) {
                // An entry without an id receives a fresh one, which is then reported back in the
                // created-ids result.
                if ( secObject.Id == Guid.Empty ) {
                    secObject.Id = Guid.NewGuid();
                }

                // The existence check runs before the apply step, so a clash with a stored object
                // stops the request with a parsing error.
                if ( commonConfig.ChannelsConfig.GetSecObject( secObject.Id ) != null ) {
                    throw new RestParsingException( "value of Id is dublicated in config " );
                }

                _handler.ApplySecObject( commonConfig, secObject );
            }

            return new RestObjectsCreated( secObjects.Select( secObject => secObject.Id ).ToList() );
        }

        public override object Put( CommonConfig commonConfig, string contentJson )
        {
            if ( _secobjectId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var secObjects = JsonConvert.DeserializeObject<List<RestSecObject>>( contentJson );
            if ( !secObjects.Any() ) {
                throw new RestParsingException( "no secobjects to modify" );
            }

            // Every entry must already exist; no ids are generated here, so an entry with an empty
            // id is looked up as given.
            secObjects.ForEach( restSecObject => {
                if ( commonConfig.ChannelsConfig.GetSecObject( restSecObject.Id ) == null ) {
                    throw new RestParsingException( "value of Id is not found in config " );
                }

                _handler.ApplySecObject( commonConfig, restSecObject );
            } );

            return string.Empty;
        }

        public override void Delete( CommonConfig commonConfig )
        {
            // The id from the address must name a stored object; otherwise nothing is removed.
            if ( commonConfig.ChannelsConfig.GetSecObject( _secobjectId ) == null ) {
                throw new RestNotFoundException();
            }

            commonConfig.ChannelsConfig.RemoveSecObject( _secobjectId );
        }
        #endregion // Methods
    }
    #endregion // SecObjectsEndpoint
}
