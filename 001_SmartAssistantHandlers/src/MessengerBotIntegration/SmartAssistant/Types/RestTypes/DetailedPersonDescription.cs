/*
 * Extends a person description with Base64 face images and the ids of the person's groups, written
 * after the inherited fields because of Order 0.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class DetailedPersonDescription : ShortPersonDescription
    {
        [JsonProperty("face_images", Order = 0)]
        public IEnumerable<string> FaceImagesInBase64 { get; set; }

        [JsonProperty("groups", Order = 0)]
        public IEnumerable<GroupId> Groups { get; set; }
    }
}
