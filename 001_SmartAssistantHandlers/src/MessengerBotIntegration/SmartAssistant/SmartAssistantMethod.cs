/*
 * Names the assistant methods; each StringValue gives the text form, and three of the four carry
 * an "Async" suffix.
 */
using SmartAssistantHandlers;

// ReSharper disable once CheckNamespace
namespace MessengerBotIntegration.SmartAssistant
{
    public enum SmartAssistantMethod
    {
        [StringValue("PostNotifyPersonAsync")]
        PostNotifyPerson,

        [StringValue("UpdateConfigsAsync")]
        UpdateConfigs,

        [StringValue("PostServerResponseAsync")]
        PostServerResponse,

        [StringValue("UpdateServerCapabilities")]
        UpdateServerCapabilities
    }
}
