/*
 * Ties a person to a user for notifications, with an optional module name and the device that
 * should receive them; DeviceInfo is nested as an object under Device.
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
    public class SubscribeOnPersonNotificationRequestParameters
    {
        [JsonProperty("PersonId")]
        public Guid PersonId { get; set; }

        [JsonProperty("SmartAssistantUserId")]
        public Guid SmartAssistantUserId { get; set; }

        /// <summary>
        /// The key is ModuleName; the value may be null.
        /// </summary>
        [JsonProperty("ModuleName")]
        [CanBeNull]
        public string FaceRecognitionModuleName { get; set; }

        /// <summary>
        /// Null until set.
        /// </summary>
        [JsonProperty("Device")]
        public DeviceInfo Device { get; set; }
    }

    /// <summary>
    /// Has no JsonProperty attributes, so its keys are the property names: PushToken, UserName and
    /// Platform.
    /// </summary>
    public class DeviceInfo
    {
        public string PushToken { get; set; }
        public string UserName { get; set; }

        public Platform Platform { get; set; }

    }
}
