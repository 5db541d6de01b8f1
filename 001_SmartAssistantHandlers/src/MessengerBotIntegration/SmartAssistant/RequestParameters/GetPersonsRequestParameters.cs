/*
 * Asks for persons with an integer Portion; the by-name variant derives from it.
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
    public class GetPersonsRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// If the key is absent, the value stays 0.
        /// </summary>
        [JsonProperty("Portion")]
        public int Portion;
    }
}
