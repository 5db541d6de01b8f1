/*
 * Describes one sighting of a person in search results: the camera, the UTC time it was found and
 * a Base64 photo, keyed in snake_case.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types
{
    [Serializable]
    [ApiContract]
    public class PersonSearchResult
    {
        [JsonProperty("camera_id")]
        public Guid CameraId { get; set; }

        [JsonProperty("found_time_utc")]
        public DateTime FoundTimeUtc { get; set; }

        [JsonProperty("photo_base64")]
        public string PhotoBase64 { get; set; }

        /// <summary>
        /// The type has no parameterless constructor, so every instance is built with all three
        /// values.
        /// </summary>
        public PersonSearchResult(Guid cameraId, DateTime foundTimeUtc, string photoBase64)
        {
            FoundTimeUtc = foundTimeUtc;
            CameraId = cameraId;
            PhotoBase64 = photoBase64;
        }
    }
}
