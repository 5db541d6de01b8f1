/*
 * Holds a channel's id and name; Json.NET writes lower Order values first, so at Order -3 these
 * two lead the JSON, ahead of the derived description's fields at -2.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    using Newtonsoft.Json;

    [Serializable, ClientData]
    public class RestChannelBriefDescription
    {
        [JsonProperty(Order = -3)] 
        public Guid Id;

        [JsonProperty(Order = -3)] 
        public string Name;
    }
}
