/*
 * Relays a proxied request to its real server and streams the raw byte responses back. _Initialize
 * rebuilds the sub-request as a direct ServerRequest, opens a ProxyRequestSession and queues the
 * first response. Each _PrepareDataForSending call fetches and queues the next response, and a
 * null response ends the stream. _Release disposes the session.
 */
namespace AnalystConfiguration
{
    using System;
    using System.Linq;
    using Gardalor.ClientServer;
    using Common;
    using global::AppEnvironment;

    internal class ProxyServerStreamedRequestProcessor : StreamedRequestProcessor<ProxyServerStreamedRequest, object>
    {
        private CommonTools.DataQueue.DataQueue<object> m_dataReceiver;

        private ProxyRequestSession requestProcessor;

        private bool m_workDone;

        public ProxyServerStreamedRequestProcessor() : base()
        {
            // The queue carries byte arrays already produced by the server, which is why
            // NeedSerializeResponseData is false.
            m_dataReceiver = new CommonTools.DataQueue.DataQueue<object>(512, false, false);
            queueReader = m_dataReceiver;
        }

        public override string ToString()
        {
            return "ProxyServerStreamedRequestProcessor";
        }

        protected sealed override bool NeedSerializeResponseData => false;

        protected override void _Initialize(ProxyServerStreamedRequest request)
        {
            try
            {
                ServerRequest serverRequest = ConfigSerializer.RequestConverter.Impersonate<ServerRequest>(request.SubRequest);

                // Performing a request to the server:
                serverRequest.IsProxy = false;
                serverRequest.SetServerUrls(serverRequest.ProxyRedirectUrls);
                // Uses the same byte reversal of the id as for proxied commands, and reversing
                // twice gives back the original id.
                serverRequest.SetId(new Guid(serverRequest.Id.ToByteArray().Reverse().ToArray()));

                requestProcessor = new ProxyRequestSession(serverRequest);
                Byte[] response = requestProcessor.FetchResponse();

                if (response == null)
                {
                    m_workDone = true;
                }
                else
                {
                    m_dataReceiver.Enqueue(response);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Write("dfidfoidflkdflfdl: " + ex.Message);
                // Failures are logged, end the stream and are propagated, so the client
                // is informed of the error.
                m_workDone = true;
                throw;
            }
        }

        protected override void _PrepareDataForSending(ProxyServerStreamedRequest request)
        {
            // Relies on _Initialize having created the session. A null response marks the end of
            // the server's data.
            Byte[] response = requestProcessor.FetchResponse();
            if (response == null)
            {
                m_workDone = true;
                return;
            }
            m_dataReceiver.Enqueue(response);
        }

        protected override bool _WorkDone => m_workDone;

        protected override void _Release()
        {
            // Setting m_workDone first makes the stream report completion even when it is released
            // early.
            m_workDone = true;
            m_dataReceiver = null;
            if (requestProcessor != null)
            {
                requestProcessor.Dispose();
                requestProcessor = null;
            }
        }
    }
}
