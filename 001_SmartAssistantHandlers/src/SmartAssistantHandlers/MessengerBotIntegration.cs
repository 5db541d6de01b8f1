/*
 * Declares the internal contracts of the bot components: command routing, request processing, HTTP
 * sending, channel event relaying, status mapping, the messenger client, queue API and frame data
 * providers, and channel binding. The relay's contract requires Start before events arrive and
 * Stop to release them.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.MessengerBotIntegration.Responses;
using Gardalor.MessengerBotIntegrationDTO;
using Gardalor.RealTimeFrameProviding;
using SmartAssistantHandlers;

// ReSharper disable once CheckNamespace
namespace SmartAssistantHandlers
{
    internal interface IMessengerBotRouter : EventAttachments.IBotComponent
    {
        /// <summary>
        /// Resolves a processor from the command text for a specific client.
        /// </summary>
        IRequestProcessor GetRequestProcessor(string command, IMessengerBotClient client);
    }

    internal interface IRequestProcessor
    {
        Task ProcessRequest(MessengerRequest request);
    }

    internal interface IHttpRequestSender : EventAttachments.IBotComponent
    {
        /// <summary>
        /// credential and payload are optional and default to null.
        /// </summary>
        Task<HttpWebResponse> SendHttpRequest(string url, string body, AccountCredential credential = null, object payload = null);
    }

    internal interface IChannelEventRelay : EventAttachments.IBotComponent
    {
        event Action<CoreEvent> CoreEventRaised;
        void Start();
        void Stop();
    }

    internal interface IStatusMapper : EventAttachments.IBotComponent
    {
        /// <summary>
        /// Translates an HTTP status code into the bot's ResultStatus.
        /// </summary>
        ResultStatus MapStatus(HttpStatusCode statusCode);
    }

    internal interface IMessengerBotClient : EventAttachments.IBotComponent
    {
        /// <summary>
        /// Ready is an event without arguments, separate from the IsConnected state.
        /// </summary>
        bool IsConnected { get; }
        event Action Ready;
        Task StartSession();
        Task StopSession();
        Task SendFrame(FrameWithSystemToken frame);
        Task SendServerInfo(ServerInfoResponse serverInfo);
        Task<bool> ApplyConfig(CommonConfig config);
        Task SendNotification(Notification notification);
        Task SendMonitoringEvent(SystemMonitoringEvent monitoringEvent);
        Task RemoveServer(Guid serverId);
    }

    internal interface IQueueApiProvider : EventAttachments.IBotComponent
    {
        IQueueApi GetQueueApi();
    }

    internal interface IFrameDataProvider : EventAttachments.IBotComponent
    {
        /// <summary>
        /// Returns raw frame bytes for one channel at a given time, read with the supplied
        /// credentials.
        /// </summary>
        Task<byte[]> GetFrameData(AuthInfo authInfo, Guid channelId, DateTime time);
    }

    internal interface IChannelBindingService : EventAttachments.IBotComponent
    {
        /// <summary>
        /// Unbinding and binding both work on a single channel id.
        /// </summary>
        Task UnbindChannel(Guid channelId);
        Task BindChannel(Guid channelId);
    }
}
