/*
 * Public bot component contract for connecting, disconnecting, sending a request of any type under
 * a SmartAssistantMethod, and handling server responses, all as tasks.
 */
using System.Threading.Tasks;
using EventAttachments;
using MessengerBotIntegration.SmartAssistant;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    public interface ISmartAssistantClient : IBotComponent
    {
        Task ConnectAsync();

        Task DisconnectAsync();

        Task SendRequestAsync2<TRequest>(
            SmartAssistantMethod method, TRequest requestObject);

        Task HandleResponse(ServerResponse response);
    }
}
