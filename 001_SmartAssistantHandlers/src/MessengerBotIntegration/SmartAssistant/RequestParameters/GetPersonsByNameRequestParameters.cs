/*
 * Adds name filters and a match threshold to the person-list parameters, so the JSON also carries
 * the inherited Portion and Module keys.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
	[Serializable]
	[ApiContract]
	[SuppressMessage("ReSharper", "StyleCop.SA1600")]
	public class GetPersonsByNameRequestParameters : GetPersonsRequestParameters
	{
		[JsonProperty("FirstName")]
		public string FirstName
		{
			get;
			set;
		}

		/// <summary>
		/// LastName is written under the key SecondName.
		/// </summary>
		[JsonProperty("SecondName")]
		public string LastName
		{
			get;
			set;
		}

		[JsonProperty("Patronymic")]
		public string Patronymic
		{
			get;
			set;
		}

		/// <summary>
		/// This is a plain int with no range check; if the key is absent, it stays 0.
		/// </summary>
		[JsonProperty("MinMatchRatio")]
		public int MinMatchRatio
		{
			get;
			set;
		}
	}
}
