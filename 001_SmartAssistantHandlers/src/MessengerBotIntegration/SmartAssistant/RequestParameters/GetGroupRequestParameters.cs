/*
 * Names one group by its Guid, serialized with the inherited Module key.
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
    public class GetGroupRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// If the key is absent, the field stays Guid.Empty.
        /// </summary>
        [JsonProperty("GroupId")]
        public Guid GroupId;
    }
}
