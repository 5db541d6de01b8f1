/*
 * Chooses a processor for each incoming request. Non-proxy requests go to an inner
 * RequestProcessorLocator that wraps the given locator; proxy requests get a proxy processor built
 * here. That happens only when the request names ChannelEventPublisher.GetServerId() as its proxy
 * and a redirect is required. The processor type follows the request's class, and the processor
 * receives StreamedRequestParams that wrap the original request in a ProxyServerStreamedRequest.
 * Every other proxy case yields null.
 */
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using System;
using System.IO;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using AppEnvironment;

namespace AnalystConfiguration
{
    internal class ProxyAwareRequestProcessor : AppEnvironment.ServerIdProvider
    {
        private readonly IAppServiceHost _host;

        private readonly IAuthorizator _authorizator;

        private readonly IVideowallServerContext _serverContext;

        private readonly AppEnvironment.ServerIdProvider _innerLocator;

        /// <summary>
        /// All four dependencies are required, and the exception names the constructor parameter
        /// rather than the field.
        /// </summary>
        public ProxyAwareRequestProcessor(IRequestProcessorLocator requestProcessorLocator, IAuthorizator authorizator, IVideowallServerContext configStorageService, IAppServiceHost serverProvidingService)
        {
            if (requestProcessorLocator == null)
                throw new ArgumentNullException("requestProcessorLocator");
            if (configStorageService == null)
                throw new ArgumentNullException("configStorageService");
            if (serverProvidingService == null)
                throw new ArgumentNullException("serverProvidingService");
            if (authorizator == null)
                throw new ArgumentNullException("authorizator");
            _serverContext = configStorageService;
            _authorizator = authorizator;
            _host = serverProvidingService;
            _innerLocator = new RequestProcessorLocator(requestProcessorLocator);
        }

        public IRequestProcessor CreateProcessor<T>(T request, IRequestProcessorParams parameters)
            where T : RequestBase
        {
            // A proxy request must be a ServerRequest and must come with StreamedRequestParams,
            // because the stream, connection, security settings and session are read from them.
            // Any other parameter type makes the cast throw InvalidCastException.
            if (!request.IsProxy)
	            return _innerLocator.CreateProcessor(request, parameters);
            var serverRequest = request as ServerRequest;
            if (serverRequest == null)
	            throw new RequestProcessorException("Proki Request can only be using the mechanism client Macroscope server.");
            var processorParams = (StreamedRequestParams)parameters;
            return CreateProxyProcessor(serverRequest, processorParams.ClientData, processorParams.GetStream(), processorParams.GetConnection(), processorParams.GetSecuritySettings(), parameters.User, processorParams.GetSession(), parameters.NetworkType);
        }

        public IRequestProcessor CreateDirectProcessor<T>(T request)
            where T : RequestBase
        {
            return _innerLocator.CreateDirectProcessor(request);
        }

        private ISpecializingRequestProcessor<ProxyServerStreamedRequest> CreateProxyProcessor<TRequest>(TRequest request, ClientData clientData, Stream stream, ConnectionContext connection, SecuritySettings securitySettings, User user, SessionContext session, NetworkType networkType)
            where TRequest : ServerRequest
        {
	        var isRedirected = IsRedirectRequired(request);
            if (request.ProxyServerId == ChannelEventPublisher.GetServerId() && isRedirected)
            {
                // The config is read on each call, so the live-stream processor's channel and
                // server readers use the configuration current at request time.
                var configHolder = new CommonConfigHolder(_host.VideowallConfigStore().GetConfig());
                RequestProcessor<ProxyServerStreamedRequest> processor;
                var channelsReader = new ChannelsConfigReader(configHolder);
                var serversReader = new MultiServerConfigReader(configHolder);
                var accessChecker = new AccessChecker(_authorizator, _serverContext, _host);
                var streamedRequest = new ProxyServerStreamedRequest(request.ServerUrls, request.ChannelId, request.AuthInfo, request);
                // A ProxyRequest gets the live-stream processor with access checks. Object
                // requests and commands get processors without dependencies, and any other
                // ServerRequest type yields null.
                if (request is ProxyRequest)
	                processor = new ProxyServerLiveStreamedRequestProcessor(accessChecker, channelsReader, serversReader);
                else if (request is MultipleObjectsRequest || request is SingleObjectRequest)
                    processor = new ProxyServerStreamedRequestProcessor();
                else if (request is CommandRequest)
                    processor = new ProxyServerCommandProcessor();
                else
                    return null;
                var requestProcessorParams = new StreamedRequestParams(clientData, stream, connection, securitySettings, session, networkType, streamedRequest)
                {
                    User = user
                };
                ((IRequestProcessor)processor).SetParameters(requestProcessorParams);
                return processor;
            }
            return null;
        }

        /// <summary>
        /// When both the proxy id and the destination id are set, a redirect is needed exactly when
        /// they differ; proxy A with destination B gives true. Otherwise the URLs decide. The
        /// request's local URL must differ from the proxy's local URL, and the proxy's external URL
        /// must be empty or match neither of the request's URLs. With local "x", proxy local "y"
        /// and no proxy external URL, the result is true.
        /// </summary>
        private static bool IsRedirectRequired(ServerRequest a)
        {
            if (a.ProxyServerId != Guid.Empty && a.ServerUrls.DestinationServerId != Guid.Empty)
            {
                return a.ProxyServerId != a.ServerUrls.DestinationServerId;
            }
            var localUrl = a.ProxyRedirectUrls.LocalUrl;
            var externalUrl = a.ProxyRedirectUrls.ExternalUrl;
            var flag = !a.ServerUrls.LocalUrl.Equals(localUrl);
            var flag2 = string.IsNullOrEmpty(externalUrl) || !externalUrl.Equals(a.ServerUrls.LocalUrl) && !externalUrl.Equals(a.ServerUrls.ExternalUrl);
            return flag && flag2;
        }
    }
}
