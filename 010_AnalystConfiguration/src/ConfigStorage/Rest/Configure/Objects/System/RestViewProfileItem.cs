/*
 * Places one channel, by id, into the grid cell at GridIndex of its profile.
 */
using System;
using Gardalor.Config;
using CommonTools;
using ConfigStorage.Localization;
using Localization.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.System
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestViewProfileItem
	{
		public int GridIndex;

		public Guid ChannelId;
	}
}
