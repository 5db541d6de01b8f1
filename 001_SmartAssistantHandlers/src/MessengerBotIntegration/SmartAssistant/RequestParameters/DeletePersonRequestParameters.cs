/*
 * Names the person to delete by a Guid, serialized along with the inherited Module.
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
    public class DeletePersonRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// The JSON key is FaceId; if the key is absent, the field keeps Guid.Empty.
        /// </summary>
        [JsonProperty("FaceId")]
        public Guid PersonId;
    }
}
