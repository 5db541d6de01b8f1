/*
 * Built by EventParser for the LogoutOrSessiontimeout key; here user_id is a plain string.
 */
using Newtonsoft.Json;
using System;

namespace BioStar.Rest.Models
{
    class SessionTimeoutEvent : EventBase
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("bs_session_id")]
        public string BsSessionId { get; set; }

        [JsonProperty("date_time")]
        public DateTime DateTime { get; set; }
    }
}
