/*
 * Holds the data shape of Biostar's reply envelope {"Response":{"code","link","message"}}, which
 * ResponseValidator deserializes to read Code and Message.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace Torvinix.Biostar2.Biostar.Rest
{
    class RestResponseMessage
    {
        [JsonProperty("Response")]
        public RestResponseStatus Response { get; set; }
    }

    class RestResponseStatus
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }    
}
