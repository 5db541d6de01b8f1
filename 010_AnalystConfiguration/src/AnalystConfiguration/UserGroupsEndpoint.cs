/*
 * Manages user groups over REST. Without a group id, GET lists brief descriptions of all groups,
 * and POST and PUT take a JSON array of groups. With an id, GET returns the full group and DELETE
 * removes it. Each array entry is validated and applied before the next one is looked at, so a
 * rejected entry stops the request after earlier entries have been applied. No request may create
 * a group with the SeniorAdmin configuring type or set a group to that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using AppEnvironment;
using ConfigStorage.Rest.Configure.Objects;
using ConfigStorage.Rest.Configure.Objects.System;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    #region UserGroupsEndpoint
    class UserGroupsEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly Guid _groupId;
        private readonly UserGroupRestMapper _handler;
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public UserGroupsEndpoint( Guid id, UserGroupRestMapper handler )
        {
            _groupId = id;
            _handler = handler;            
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override void Authorize( ISystemContext systemContext, ILicenseParametersReader licenseParametersReader, HttpRequestMethod requestMethod )
        {
            SystemEditions systemEdition = licenseParametersReader.LicenseParameters.SystemEdition;
            bool isRestrictedEdition = systemEdition == SystemEditions.Basic || systemEdition == SystemEditions.Lite;
            // Only the listing of all groups, on an edition other than Basic or Lite, skips the
            // REST configuration check. Reading a single group, every write, and any request on
            // those editions go through it.
            if ( requestMethod == HttpRequestMethod.Get && _groupId == Guid.Empty && !isRestrictedEdition ) {
                return;
            }

            EnsureRestConfigurationEnabled( systemContext, licenseParametersReader );
        }

        public override object Get( CommonConfig commonConfig )
        {
            if ( _groupId == Guid.Empty ) {
                // The list form uses the short description mapper; unlike the single-group form,
                // it needs no lookup and never reports not found.
                return commonConfig.UserGroups.Select( _handler.ToRestGroupDescription ).ToList();
            }

            var group = commonConfig.GetGroupById( _groupId );
            if ( group == null ) {
                throw new RestNotFoundException();
            }

            return _handler.ToRestGroup( group, commonConfig );
        }

        public override object Post( CommonConfig commonConfig, string contentJson )
        {
            if ( _groupId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var groups = JsonConvert.DeserializeObject<List<RestGroup>>( contentJson );
            if ( !groups.Any() ) {
                throw new RestParsingException( "no groups to add" );
            }

            foreach ( RestGroup group in groups ) {
                // A group sent without an id gets a new one, which the created-ids response
                // reports.
                if ( group.Id == Guid.Empty ) {
                    group.Id = Guid.NewGuid();
                }

                // Both the id and the name must be free in the stored configuration; a clash on
                // either stops the request with a parsing error.
                if ( commonConfig.GetGroupById( group.Id ) != null ) {
                    throw new RestParsingException( $"group with id={group.Id} is dublicated in config" );
                }

                if ( commonConfig.GetGroupByName( group.Name ) != null ) {
                    throw new RestParsingException( $"group with name={group.Name} is dublicated in config" );
                }

                // The configuring type is required on creation, and a null value is rejected
                // before the SeniorAdmin check.
                if ( group.ConfiguringType == null ) {
                    throw new RestParsingException( "value of ConfiguringType is empty" ); 
                }
                // Example: an entry with ConfiguringType SeniorAdmin is rejected with a message
                // naming that type, which states that a second group of that type cannot be
                // created.
                if ( group.ConfiguringType == ConfiguringType.SeniorAdmin ) {
                    throw new RestParsingException( $"value of {nameof(group.ConfiguringType)} ({group.ConfiguringType}) is incorrect, because it is impossible to create second group of type {group.ConfiguringType}" );
                }

                _handler.ApplyRestGroup( commonConfig, group );
            }

            return new RestObjectsCreated( groups.Select( group => group.Id ).ToList() );
        }

        public override object Put( CommonConfig commonConfig, string contentJson )
        {
            if ( _groupId != Guid.Empty ) {
                throw new RestNotFoundException();
            }

            var groups = JsonConvert.DeserializeObject<List<RestGroup>>( contentJson );
            if ( !groups.Any() ) {
                throw new RestParsingException( "no groups to modify" );
            }

            foreach ( RestGroup group in groups ) {
                // Each entry must name a stored group, since no ids are generated on update.
                if ( commonConfig.GetGroupById( group.Id ) == null ) {
                    throw new RestParsingException( "value of Id is not found in config" );
                }
                // The same SeniorAdmin rule applies on update, so no group can be switched to that
                // type through this endpoint.
                if ( group.ConfiguringType == ConfiguringType.SeniorAdmin ) {
                    throw new RestParsingException( $"value of {nameof( group.ConfiguringType )} ({group.ConfiguringType}) is incorrect, because it is impossible to create second group of type {group.ConfiguringType}" );
                }
                _handler.ApplyRestGroup( commonConfig, group );
            }

            return string.Empty;
        }

        public override void Delete( CommonConfig commonConfig )
        {
            // The group is looked up by the id from the address, and an unknown id ends in not
            // found.
            var group = commonConfig.GetGroupById( _groupId );
            if ( group == null ) {
                throw new RestNotFoundException();
            }
            commonConfig.RemoveUserGroup( group );
        }
        #endregion // Methods
    }
    #endregion // UserGroupsEndpoint
}
