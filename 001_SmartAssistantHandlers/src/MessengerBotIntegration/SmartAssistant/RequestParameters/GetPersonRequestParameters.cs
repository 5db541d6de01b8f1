/*
 * Names one person by Guid for a lookup, serialized with the inherited Module.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    public class GetPersonRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// The JSON key is FaceId, although the field is named PersonId.
        /// </summary>
        [JsonProperty("FaceId")]
        public Guid PersonId;
    }
}
