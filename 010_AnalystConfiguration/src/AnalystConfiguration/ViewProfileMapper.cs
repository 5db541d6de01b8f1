/*
 * Reads and writes view profiles, which are SecMap entries that each place channels at grid
 * positions. Channel placement is stored per channel binding, not on the map. Reading therefore
 * scans every binding for the map, and updating creates or renames the map first and then
 * re-places each listed channel. Unknown ids in a read throw RestNotFoundException, while an
 * update creates a missing map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor.Config;
using Gardalor.Rest.Exceptions;

using ConfigStorage.Rest.Configure.Objects.System;

namespace AnalystConfiguration
{
	internal class ViewProfileMapper
	{
		public RestViewProfile GetViewProfile( CommonConfig config, Guid mapId )
		{
			var map = config.SecMaps.FirstOrDefault( m => m.Id == mapId );
			if( map == null )
			{
				throw new RestNotFoundException();
			}
			var channelsPositions = new List<RestViewProfileItem>();
			// Each binding that contains the map contributes one item, so the item list follows
			// the order of ChannelsBindings.
			foreach( var channelsBinding in config.ChannelsBindings )
			{
				if( channelsBinding.Value.MapContainsSecMap( map ) )
				{
					int mapIndex = channelsBinding.Value.MapIndexBySecMap( map );
					var item = new RestViewProfileItem
					           {
					        	   GridIndex = mapIndex,
					        	   ChannelId = channelsBinding.Key
					           };
					channelsPositions.Add( item );
				}
			}
			var gvp = new RestViewProfile
			          {
			        	  Id = map.Id,
			        	  Name = map.Name,
			        	  GridType = map.GridType,
			        	  ChannelsPositions = channelsPositions
			          };
			return gvp;
		}
		
		/// <summary>
		/// Fills a missing name and grid type on the request object itself before using it.
		/// Channels absent from ChannelsPositions keep their current placement. Positions for
		/// channel ids with no binding are ignored.
		/// </summary>
		public void UpdateViewProfile( CommonConfig config, RestViewProfile restViewProfile )
		{
			if( string.IsNullOrEmpty( restViewProfile.Name ) )
			{
				restViewProfile.Name = GetNextViewProfileName( config );
			}
			if( restViewProfile.GridType == GridTypes.None )
			{
				restViewProfile.GridType = GridTypes.p3x3;
			}
			var map = GetSecMap( config, restViewProfile );
			int gridCapacity = GridTypesHelper.TypeCapacity(restViewProfile.GridType );
			foreach( var channelsBinding in config.ChannelsBindings )
			{
				var restViewProfileItem = restViewProfile.ChannelsPositions.FirstOrDefault( item => item.ChannelId == channelsBinding.Key );
				if( restViewProfileItem != null )
				{
					// An index equal to the grid capacity or larger throws, with the error naming
					// the allowed range 0 to capacity minus 1. By then the map may already have
					// been created or renamed.
					if( restViewProfileItem.GridIndex >= gridCapacity )
						throw new RestParsingException( string.Format( "value of {0} is incorrect, because GridIndex for Grid ({1}) should be in interval from 0 to {2}", nameof( restViewProfileItem.GridIndex ), restViewProfile.GridType, gridCapacity - 1 ) );
					// The old placement is removed before adding the new one, so a channel holds
					// one position on this map.
					channelsBinding.Value.MapRemoveSecMap( map );
					channelsBinding.Value.MapAdd( map, restViewProfileItem.GridIndex );
				}
			}
		}

		/// <summary>
		/// Example: with 4 maps configured, the name is the localized template followed by " 5". It
		/// is computed before a new map is added.
		/// </summary>
		private static string GetNextViewProfileName( CommonConfig config )
		{
			var defaultName = LocalizationResources.ViewProfileLabels.DefaultNameTemplate.Localize();
			return string.Format( defaultName + " {0}", config.SecMapsCount + 1 );
		}

		private SecMap GetSecMap( CommonConfig config, RestViewProfile restViewProfile )
		{
			// The id is supplied by the caller rather than generated, so an empty id is rejected
			// instead of creating a map under Guid.Empty.
			if( restViewProfile.Id == Guid.Empty )
				throw new RestParsingException( $"value of {nameof( restViewProfile.Id )} is empty" );

			var map = config.SecMaps.FirstOrDefault( m => m.Id == restViewProfile.Id );
			if( map == null )
			{
				map = new SecMap { Id = restViewProfile.Id};
				config.AddMap( map );
			}
			map.Name = restViewProfile.Name;
			map.GridType = restViewProfile.GridType;
			return map;
		}
	}
}
