/*
 * Handles a confirm-message request from a client. It logs the activity and builds a command
 * processor that carries the request's monitor, message and receiver identifiers. It then hands
 * that processor to a new RemoteCommandDispatcher, together with the injected command and the
 * request's auth info.
 */
using RemoteClientControl = Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Messenger;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using AppEnvironment;

namespace AnalystConfiguration
{
    [ RequestProcessorRegInfo(NeedConfig=true, NeedLicense=true, NeedSameVersion=true, NeedAuth=true) ]
    class ConfirmMessageRequestProcessor : ClientSideRequestProcessor<ConfirmMessageRequest>
    {
        readonly IAppServiceHost appServiceHost;
        readonly IVideowallServerContext serverContext;
        readonly ICommand command;

        public ConfirmMessageRequestProcessor(
            IAppServiceHost host,
            IVideowallServerContext factory,
            ICommand cmd) 
            : base (host, factory, cmd)
        {
            appServiceHost = host;
            serverContext = factory;
            command = cmd;
        }

        protected override void ProcessRequestInternal(ConfirmMessageRequest request)
        {
            ActivityLog.Write("ConfirmMessage");

            ClientSideProcessor processor = CreateClientSideProcessor(request);
            // A new dispatcher is built for each request, from the same host and server context
            // that were also passed to the base constructor.
            RemoteCommandDispatcher dispatcher = new RemoteCommandDispatcher(appServiceHost, serverContext);
            dispatcher.ExecuteRemoteCommand(processor, command, request.AuthInfo);
        }

		/// <summary>
		/// Only these three identifiers are copied; nothing else from the request reaches the
		/// command processor.
		/// </summary>
		protected override RemoteClientControl.Processors.ClientSideProcessor CreateClientSideProcessor(ConfirmMessageRequest request)
		{
			ConfirmMessageCommandProcessor p = new ConfirmMessageCommandProcessor();
			p.MonitorId = request.MonitorId;
			p.MessageId = request.MessageId;
			p.ReceiverId = request.ReceiverId;
			return p;
		}
    }
}
