/*
 * Serializable DTO wrapping people counter settings as a camera's analytics section.
 */
using System;

namespace ConfigStorage.Rest.Api.Dto
{
	[Serializable]
	internal class RestAnalyticsSettings
	{
		public ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting.RestPeopleCounterSettings PeopleCounterSettings { get; set; }
	}
}
