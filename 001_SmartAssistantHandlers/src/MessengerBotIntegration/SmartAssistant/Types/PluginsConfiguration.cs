/*
 * Defines the JSON shape of a plugin list: a plugins array whose items carry only an id.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types
{
    [Serializable]
    [ApiContract]
    public class PluginInfo
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
    }

    [Serializable]
    [ApiContract]
    public class PluginsConfiguration
    {
        /// <summary>
        /// When the plugins key is absent, Json.NET leaves this property null.
        /// </summary>
        [JsonProperty("plugins")]
        public IEnumerable<PluginInfo> PluginsConfigurationsCollection { get; set; }
    }
}
