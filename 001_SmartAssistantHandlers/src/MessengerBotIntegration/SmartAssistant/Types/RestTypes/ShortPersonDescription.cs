/*
 * Summarizes a person: id, first name, patronymic, second name, additional info and modification
 * time, each with Order -1 so that fields added by subclasses follow.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;
using SmartAssistantHandlers;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class ShortPersonDescription
    {
        [JsonProperty("id", Order = -1)]
        public Guid Id { get; set; }

        [JsonProperty("first_name", Order = -1)]
        public string FirstName { get; set; }

        [JsonProperty("patronymic", Order = -1)]
        public string Patronymic { get; set; }

        [JsonProperty("second_name", Order = -1)]
        public string SecondName { get; set; }

        [JsonProperty("additional_info", Order = -1)]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// CustomIsoDateTimeConverter writes the time with three millisecond digits and a literal
        /// Z.
        /// </summary>
        [JsonProperty("modification_time", Order = -1)]
        [JsonConverter(typeof(CustomIsoDateTimeConverter))]
        public DateTime ModificationTimeUtc { get; set; }
    }
}
