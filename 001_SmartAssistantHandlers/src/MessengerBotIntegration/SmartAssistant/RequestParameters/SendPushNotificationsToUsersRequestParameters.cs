/*
 * Wraps a list of push notifications under the key PushNotifications; it has no base type, so no
 * Module key is sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using JetBrains.Annotations;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    public class SendPushNotificationsToUsersRequestParameters
    {
        /// <summary>
        /// Null until set, and the type does not check the list for null or empty.
        /// </summary>
        [JsonProperty("PushNotifications")]
        public List<PushNotification> PushNotifications { get; set; }
    }
}
