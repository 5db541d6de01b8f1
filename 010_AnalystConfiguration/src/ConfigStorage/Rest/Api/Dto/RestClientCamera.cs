/*
 * Serializable camera response DTO whose only content is its analytics settings.
 */
using System;

namespace ConfigStorage.Rest.Api.Dto
{
	[Serializable]
	internal class RestClientCamera
	{
		public RestAnalyticsSettings AnalyticsSettings { get; set; }
	}
}
