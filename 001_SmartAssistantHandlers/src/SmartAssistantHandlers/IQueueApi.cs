/*
 * Declares an API that, given credentials and request parameters, asynchronously returns queue
 * channel data wrapped in a payload.
 */
using System.Threading.Tasks;
using Gardalor;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes.Queues;

// ReSharper disable once CheckNamespace
namespace SmartAssistantHandlers
{
    public interface IQueueApi
    {
        Task<PayloadWrapper<QueueChannelsData>> GetQueues(AuthInfo authInfo,
            GetQueuesRequestParameters parameters);
    }
}
