/*
 * Declares a bot component that returns an initializable processor for a given assistant request
 * and client.
 */
using Gardalor.MessengerBotIntegration.DataTransferObject;
using SmartAssistantHandlers;

// ReSharper disable once CheckNamespace
namespace SmartAssistantHandlers
{
    public interface ISmartAssistantRouter : EventAttachments.IBotComponent
    {
        IInitializable GetRequestProcessor(SmartAssistantRequest request, ISmartAssistantClient client);
    }
}
