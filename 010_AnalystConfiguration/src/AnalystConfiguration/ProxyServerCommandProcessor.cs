/*
 * Forwards a proxied command to its real server. The wrapped sub-request is converted to a
 * ServerRequest, marked as non-proxy, pointed at its redirect URLs and given a byte-reversed id. A
 * ProxyRequestSession is then opened and disposed for it. Failures are logged under a fixed prefix
 * and rethrown.
 */
namespace AnalystConfiguration
{
    using System;
    using System.Linq;
    using Gardalor.ClientServer;
    using global::AppEnvironment;

    internal class ProxyServerCommandProcessor : RequestProcessor<ProxyServerStreamedRequest>
    {
        public override string ToString()
        {
            return "ProxyServerCommandProcessor";
        }

        protected override void ProcessRequestInternal(ProxyServerStreamedRequest request)
        {
            try
            {
                ServerRequest serverRequest = ConfigSerializer.RequestConverter.Impersonate<ServerRequest>(request.SubRequest);

                // Performing a request to the server:
                serverRequest.IsProxy = false;
                serverRequest.SetServerUrls(serverRequest.ProxyRedirectUrls);
                // Reversing the 16 bytes of the id undoes itself, so applying the same reversal
                // twice restores the original id.
                serverRequest.SetId(new Guid(serverRequest.Id.ToByteArray().Reverse().ToArray()));

                (serverRequest as SubscribeEventsRequest)?.ReverseInfoChannelIdAndLastSentRequestId();

                using (ProxyRequestSession reqProcessor = new ProxyRequestSession(serverRequest))
                {
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Write("dsfgfdfdffdfidfoidflkdflfdl: " + ex.Message);
                throw;
            }
        }
    }
}
