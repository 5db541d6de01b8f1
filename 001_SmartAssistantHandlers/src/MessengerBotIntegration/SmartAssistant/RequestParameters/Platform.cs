/*
 * Lists client platforms; StringEnumConverter makes JSON carry the member name rather than its
 * number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// ReSharper disable once CheckNamespace
namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Platform
    {
        iOS = 1,
        Android = 2,
        UWP = 3,
        macOS = 4,
        Tizen = 5,
        GTK = 6,
    }
}
