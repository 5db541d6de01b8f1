/*
 * Carries the record of a person to add, serialized as JSON under the key FaceRecord, along with
 * the Module inherited from the base type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    public class AddPersonRequestParameters : RestApiRequestParameters
    {
        /// <summary>
        /// The JSON key is FaceRecord, not the field's name.
        /// </summary>
        [JsonProperty("FaceRecord")]
        public DetailedPersonDescription PersonRecord;
    }
}
