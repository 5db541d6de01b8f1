/*
 * A view profile: its id, its name, its grid type written by member name, and the list of channel
 * placements in that grid.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using CommonTools.Base64;
using ConfigStorage.Localization;
using Localization.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.System
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestViewProfile
	{
		public Guid Id;

		public string Name;

		[JsonConverter(typeof(StringEnumConverter))]
		public GridTypes GridType;

		public List<RestViewProfileItem> ChannelsPositions;
	}
}
