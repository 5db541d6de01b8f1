/*
 * Abstract base for handlers that take only a smart assistant request, passing that request
 * unchanged to the processor base.
 */
using Gardalor.MessengerBotIntegration.DataTransferObject;

namespace SmartAssistantHandlers
{
    internal abstract class SmartAssistantRequestHandler : SmartAssistantRequestProcessorBase
    {
        protected SmartAssistantRequestHandler(SmartAssistantRequest smartAssistantRequest)
            : base(smartAssistantRequest)
        {
        }
    }
}
