/*
 * Extends the id-and-name pair into the full channel description that ChannelDescriptionBuilder
 * produces.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    using Newtonsoft.Json;

    [Serializable, ClientData]
    public class RestChannelDescription : RestChannelBriefDescription
    {
        [JsonProperty(Order = -2)]
        public bool? Disabled;

        [JsonProperty(Order = -2)]
        public RestServerBindingsSettings ServerBindingsSettings;

        [JsonProperty(Order = -2)]
        public Guid? ParentSecObjectId;

        /// <summary>
        /// The four fields marked NullValueHandling.Ignore are dropped from the JSON when null,
        /// while the other fields are written as null, so BuildChannelSummary's output holds only
        /// id, name, Disabled, bindings and parent id.
        /// </summary>
        [JsonProperty(Order = -2, NullValueHandling = NullValueHandling.Ignore)]
        public string Description;

        [JsonProperty(Order = -2, NullValueHandling = NullValueHandling.Ignore)]
        public RestConnectionSettings ConnectionSettings;

        [JsonProperty(Order = -2, NullValueHandling = NullValueHandling.Ignore)]
        public RestArchiveSettings ArchiveSettings;

        [JsonProperty(Order = -2, NullValueHandling = NullValueHandling.Ignore)]
        public RestAnalyzeSettings AnalyzeSettings;
    }
}
