/*
 * Maps a channel's server bindings between the configuration and the REST settings object. Reading
 * copies the four server ids straight from the channel's entry in ChannelsBindings. Saving applies
 * each non-null id to the configuration through its own bind call. It then checks the channel's
 * stored bindings as a whole, so unchanged values take part in the checks as well as new ones.
 */
using System;

using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;

namespace AnalystConfiguration
{
	internal class ChannelBindingsMapper
	{
		public RestServerBindingsSettings GetServerBindings( CommonConfig config, Guid channelId )
		{
			// The indexer is used directly, so the channel id must already have an entry in
			// ChannelsBindings.
			var channelBindings = config.ChannelsBindings[ channelId ];
			var serverSettings = new RestServerBindingsSettings
			                     {
				                     OwnerServerId = channelBindings.ServerId,
				                     ReservedServerId = channelBindings.ReservedServerId,
				                     ReplicationServerId = channelBindings.ReplicationServerId,
				                     VideoAnalyticsServerId = channelBindings.VideoAnalyticsServerId
			                     };
			return serverSettings;
		}

		public void SaveChannelBindings( CommonConfig config, Guid channelId, RestServerBindingsSettings restServerBinding )
		{
			// A null id means "leave this binding as it is". The else below pairs with the inner
			// if, so the bind runs only when the server exists.
			if( restServerBinding.OwnerServerId != null )
				if( !config.HasServer( (Guid) restServerBinding.OwnerServerId ) )
				{
					throw new RestParsingException( "value of OwnerServerId is not found in config" );
				}
				else
				{
					// The current owner is recorded as the previous server only when a different
					// owner is being set and there was one. Binding to the same owner again
					// records nothing.
					var server = config.GetServerByChannel( channelId );
					if( server != null && restServerBinding.OwnerServerId.Value != server.Id )
						config.SavePreviousServerForChannel( channelId, server.Id );
					config.BindChannelToServer( channelId, (Guid) restServerBinding.OwnerServerId );
				}

			// Unlike the owner, Guid.Empty skips the existence check and is passed to the bind
			// call as is. The same applies to the replication and video analytics ids below.
			if( restServerBinding.ReservedServerId != null )
				if( restServerBinding.ReservedServerId.Value != Guid.Empty && !config.HasServer( (Guid) restServerBinding.ReservedServerId ) )
				{
					throw new RestParsingException( "value of ReservedServerId is not found in config" );
				}
				else
				{
					config.BindChannelToReservedServer( channelId, (Guid) restServerBinding.ReservedServerId );
				}

			if( restServerBinding.ReplicationServerId != null )
				if( restServerBinding.ReplicationServerId.Value != Guid.Empty && !config.HasServer( (Guid) restServerBinding.ReplicationServerId ) )
				{
					throw new RestParsingException( "value of ReplicationServerId is not found in config" );
				}
				else
				{
					config.BindChannelToReplicationServer( channelId, (Guid) restServerBinding.ReplicationServerId );
				}

			if( restServerBinding.VideoAnalyticsServerId != null )
				if( restServerBinding.VideoAnalyticsServerId.Value != Guid.Empty && !config.HasServer( (Guid) restServerBinding.VideoAnalyticsServerId ) )
				{
					throw new RestParsingException( "value of VideoAnalyticsServerId is not found in config" );
				}
				else
				{
					config.BindChannelToVideoAnalyticsServer( channelId, (Guid) restServerBinding.VideoAnalyticsServerId );
				}

			// The checks run after all bind calls above. When one throws, the bindings already
			// applied stay in the configuration.
			var channelsBinding = config.ChannelsBindings[ channelId ];
			ValidateChannelsBinding( channelsBinding, restServerBinding );
		}

		private void ValidateChannelsBinding( ChannelBindings channelsBinding, RestServerBindingsSettings serverSettings )
		{
			if( channelsBinding == null )
				throw new ArgumentNullException( nameof( channelsBinding ) );
			// Example: owner A with reserved server Guid.Empty passes. Owner A with reserved
			// server A throws, because the owner may not also fill another role.
			if( channelsBinding.ServerId == Guid.Empty )
				throw new RestParsingException( "value of OwnerServerId is empty" );
			if( channelsBinding.ServerId == channelsBinding.ReservedServerId )
				throw new RestParsingException( "value of OwnerServerId can not be equal to value of ReservedServerId" );
			if( channelsBinding.ServerId == channelsBinding.ReplicationServerId )
				throw new RestParsingException( "value of OwnerServerId can not be equal to value of ReplicationServerId" );
			if( channelsBinding.ServerId == channelsBinding.VideoAnalyticsServerId )
				throw new RestParsingException( "value of OwnerServerId can not be equal to value of VideoAnalyticsServerId" );
		}
	}
}
