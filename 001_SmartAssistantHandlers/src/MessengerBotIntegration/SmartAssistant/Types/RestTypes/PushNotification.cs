/*
 * Describes a push notification request: channel and server ids as strings, event type, channel
 * name, time, the message text and the user records to send it to.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [ApiContract]
    [Serializable]
    public class PushNotification
    {
        [JsonProperty("ChannelId")]
        public string ChannelId { get; set; }
    
        [JsonProperty("ServerId")]
        public string ServerId { get; set; }
    
        [JsonProperty("EventType")]
        public string EventType { get; set; }

        [JsonProperty("ChannelName")]
        public string ChannelName { get; set; }
    
        [JsonProperty("DateTime")]
        public DateTime DateTime { get; set; }
    
        [JsonProperty("MessageToSend")]
        public string MessageToSend { get; set; }
    
        [JsonProperty("UsersToSend")]
        public List<User> UsersToSend { get; set; }


        /// <summary>
        /// This explicit parameterless constructor lets Json.NET and callers create an empty
        /// instance and then set its properties.
        /// </summary>
        public PushNotification()
        {
        }
    }
}
