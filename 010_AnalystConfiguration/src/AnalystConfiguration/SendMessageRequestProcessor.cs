/*
 * Handles a send-message request by fanning the message out to each of its recipients. Validation
 * admits only an authenticated user whose group may send messenger messages. Processing builds,
 * for every recipient id in the message, a command processor addressed to that id and carrying the
 * whole message. Each processor is dispatched through one shared RemoteCommandDispatcher with the
 * request's auth info. The request is kept in a field so that the per-recipient factory can reach
 * the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor.Config;
using RemoteClientControl = Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Messenger;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using AppEnvironment;


namespace AnalystConfiguration
{
    [ RequestProcessorRegInfo(NeedConfig=true, NeedLicense=true, NeedSameVersion=true, NeedAuth=true) ]
    class SendMessageRequestProcessor : ClientSideRequestProcessor<SendMessageRequest>
    {
        SendMessageRequest currentRequest;
        readonly IAuthorizator authorizator;
        readonly IAppServiceHost appServiceHost;
        readonly IVideowallServerContext serverContext;
        readonly ICommand command;
        public SendMessageRequestProcessor(
            IAuthorizator auth,
            IAppServiceHost host,
            IVideowallServerContext factory,
            ICommand cmd)
            : base (host, factory, cmd)
        {
            this.authorizator = auth;
            this.appServiceHost = host;
            this.serverContext = factory;
            this.command = cmd;
        }

        /// <summary>
        /// The exception is returned rather than thrown, and a null return means the request
        /// passed. Both a missing user and a group without the send right produce access denied.
        /// </summary>
        protected override Exception _ValidateRequestSafe(SendMessageRequest rq)
        {
            User user = authorizator.TryGetAuthenticatedUser(rq.AuthInfo);
            bool access = user != null && user.Group.MessengerCanSendMessages;

            if (access==false)
            {
                return new ServerAccessDeniedException("send message RQ validate request" + this.GetType().Name);
            }

            return null;
        }

        protected override void ProcessRequestInternal(SendMessageRequest request)
        {
            ActivityLog.Write("SendMessage");

            // This must be set before the loop below, because CreateRecipientProcessor reads the
            // message from this field rather than from a parameter.
            this.currentRequest = request;
            
            IEnumerable<Guid> recipientIds = request.Message.Recipients.Select(
                                    recipientModel => 
                                    {
                                        return recipientModel.Id;
                                    });

            RemoteCommandDispatcher dispatcher = new RemoteCommandDispatcher(appServiceHost, serverContext);
            // The Select is lazy, so each processor is created just before its own dispatch. A
            // duplicate recipient id is dispatched twice, and an empty recipient list dispatches
            // nothing.
            foreach (var receiverClient in recipientIds.Select(CreateRecipientProcessor))
            {
                dispatcher.ExecuteRemoteCommand(receiverClient, command, request.AuthInfo);
            }
        }

        protected RemoteClientControl.Processors.ClientSideProcessor CreateRecipientProcessor(Guid recipientId)
        {
            SendMessageCommandProcessor processor = new SendMessageCommandProcessor();
            processor.MonitorId = recipientId;
            processor.Message = currentRequest.Message;
            return processor;
        }

		/// <summary>
		/// Targets the request's single MonitorId, unlike the per-recipient path taken in
		/// ProcessRequestInternal.
		/// </summary>
		protected override RemoteClientControl.Processors.ClientSideProcessor CreateClientSideProcessor(SendMessageRequest rq)
		{
			SendMessageCommandProcessor p = new SendMessageCommandProcessor();
			p.MonitorId = rq.MonitorId;
			p.Message = rq.Message;

			return p;
		}
    }
}
