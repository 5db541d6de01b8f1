/*
 * Carries a face notification: which server and camera saw which person, when, with what photo and
 * event type, and which users are to be told.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types
{
    [ApiContract]
    [Serializable]
    public class PersonNotificationResponse
    {
        [JsonProperty("ServerId")] public Guid ServerId { get; set; }
        /// <summary>
        /// The C# name UsersToNotification differs from its JSON key UsersToNotify, so code that
        /// reads the raw JSON must use the key.
        /// </summary>
        [JsonProperty("UsersToNotify")] public List<Guid> UsersToNotification { get; set; }

        [JsonProperty("CameraId")] public Guid CameraId { get; set; }

        [JsonProperty("CameraName")] public string CameraName { get; set; }

        [JsonProperty("PersonId")] public Guid PersonId { get; set; }

        [JsonProperty("FirstName")] public string FirstName { get; set; }

        [JsonProperty("LastName")] public string LastName { get; set; }

        [JsonProperty("Patronymic")] public string Patronymic { get; set; }

        /// <summary>
        /// The photo travels as Base64 text rather than as bytes.
        /// </summary>
        [JsonProperty("PhotoBase64")] public string PhotoBase64 { get; set; }

        [JsonProperty("DateTime")] public DateTime DateTime { get; set; }

        [JsonProperty("EventType")] public string EventType { get; set; }
    }
}
