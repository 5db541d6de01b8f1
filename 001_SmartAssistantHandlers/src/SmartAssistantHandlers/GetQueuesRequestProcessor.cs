/*
 * Serves the queue list request. RequestHandlerBase passes typed GetQueuesRequestParameters to
 * HandleAsync, which calls the queue API obtained from the injected provider with the caller's
 * auth info. The wrapped QueueChannelsData it gets back is returned as is.
 */
using System;
using System.Threading.Tasks;
using MessengerBotIntegration.SmartAssistant;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes.Queues;
using Gardalor.ClientServer;
using Gardalor.MessengerBotIntegration.DataTransferObject;

namespace SmartAssistantHandlers
{
    class GetQueuesRequestProcessor : RequestHandlerBase<GetQueuesRequestParameters, PayloadWrapper<QueueChannelsData>>
    {
        private readonly IQueueApiProvider m_queueApiProvider;
        public GetQueuesRequestProcessor(IQueueApiProvider queueApiProvider, SmartAssistantRequest req, ISmartAssistantClient client)
            : base(client, req)
        {
            m_queueApiProvider = queueApiProvider;
        }

        protected override async Task<PayloadWrapper<QueueChannelsData>> HandleAsync(GetQueuesRequestParameters requestParameters)
        {
            // The queue API is requested from the provider on each call, and its exceptions
            // propagate unhandled to the base handler.
            return await m_queueApiProvider.GetQueueApi().GetQueues(GetAuthInfo(), requestParameters);
        }
    }
}
