/*
 * Names a channel by a string id for a queues request, sent with the inherited Module.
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
	public class GetQueuesRequestParameters : RestApiRequestParameters
	{
		/// <summary>
		/// Null unless set; Newtonsoft.Json then writes it as null by default.
		/// </summary>
		[JsonProperty("ChannelId")]
		public string ChannelId;
	}

}
