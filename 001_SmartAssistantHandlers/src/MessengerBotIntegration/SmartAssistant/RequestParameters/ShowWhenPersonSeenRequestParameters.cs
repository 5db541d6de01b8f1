/*
 * Describes a search for when a person was seen: person, UTC time window, entry limit and a
 * last-appearance flag; no Module key.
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
    public class ShowWhenPersonSeenRequestParameters
    {
        [JsonProperty("PersonId")]
        public Guid PersonId { get; set; }

        /// <summary>
        /// Neither property converts the value to UTC or checks that the start comes before the
        /// finish.
        /// </summary>
        [JsonProperty("StartTimeUtc")]
        public DateTime StartTimeUtc { get; set; }

        [JsonProperty("FinishTimeUtc")]
        public DateTime FinishTimeUtc { get; set; }

        /// <summary>
        /// Defaults to 0 when the key is absent; no range is checked here.
        /// </summary>
        [JsonProperty("MaxEntryCount")]
        public int MaxEntryCount { get; set; }

        [JsonProperty("SearchLastAppearance")]
        public bool SearchLastAppearance { get; set; }
    }
}
