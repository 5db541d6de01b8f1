/*
 * Asks for groups with an integer Portion, serialized alongside the inherited Module key.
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
    public class GetGroupsRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// The value is not range-checked here; if the key is absent, it stays 0.
        /// </summary>
        [JsonProperty("Portion")]
        public int Portion;
    }
}
