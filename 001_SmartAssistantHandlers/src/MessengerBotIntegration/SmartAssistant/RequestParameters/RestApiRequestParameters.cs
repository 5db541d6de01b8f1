/*
 * Abstract root that gives each derived request type a Module string, serialized under the key
 * Module.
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
    public abstract class RestApiRequestParameters
    {
        /// <summary>
        /// Null unless a caller sets it; every derived type serializes it along with its own
        /// fields.
        /// </summary>
        [JsonProperty("Module")]
        public string Module;
    }
}
