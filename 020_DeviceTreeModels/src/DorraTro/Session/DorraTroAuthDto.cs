using Newtonsoft.Json;

namespace DorraTro.Session
{
    /// <summary>
    /// Holds the "token" value from the login response.
    /// </summary>
    internal class DorraTroAuthDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
