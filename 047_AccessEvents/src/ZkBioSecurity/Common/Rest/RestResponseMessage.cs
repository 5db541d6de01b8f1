/*
 * Holds the code and message of a REST JSON reply, both kept as strings.
 */
using Newtonsoft.Json;

namespace ZkBioSecurity.Common.Rest;

internal class RestResponseMessage
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }
}
