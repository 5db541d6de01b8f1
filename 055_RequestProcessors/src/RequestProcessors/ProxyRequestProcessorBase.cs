/*
 * Base for raw request processors that forward a request to the configured archive service,
 * changing only its path and credentials. ProcessRequest reads the service URL and credentials
 * from the common config and replaces the incoming Authorization header with Basic credentials. It
 * then asks the subclass to rewrite the raw URL and forwards the request synchronously.
 */
using Gardalor.ClientServer.RawProcessors.Proxies;
using Gardalor.Config;
using Gardalor.Config.Services;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using ServerCore;

using BasicAuthorizationCredentials = Logging.BasicAuthorizationCredentials;
namespace RequestProcessors
{
    abstract class ProxyRequestProcessorBase : RequestProcessorBase
    {
        readonly ICommonConfigReader commonConfigReader;

        protected abstract string RewriteUrl(string url);

        protected ProxyRequestProcessorBase(ICommonConfigReader configReader) {
            commonConfigReader = configReader;
        }

        public override void ProcessRequest() {
            var config = commonConfigReader.GetCommonConfig();
            BasicAuthorizationCredentials credentials = config.ArchiveServiceSettings.Credential;
            var authorization = BasicAuthHelper.CreateHeaderValue(credentials.Login, credentials.Password);
            var serviceUrl = UrlHelper.CombineUrl(config.ArchiveServiceSettings.ArchiveServiceUrl);
            var serverUrls = new Gardalor.ClientServer.ServerUrls(serviceUrl);
            // Overwrites any Authorization header the client sent, so the archive service always
            // sees the configured login.
            GetContext().GetRequest().GetHeaders()["Authorization"] = authorization;
            var client = new ArchiveHttpClient(GetContext());
            var rawUrl = GetContext().GetRequest().GetRawUrl();
            var requestPath = RewriteUrl(rawUrl);

            // Blocks until forwarding finishes, and a false result becomes a
            // RequestProcessorException.
            if (!TaskLauncher.RunTaskSynchronously(
                    () => client.ForwardRequestAsync(serverUrls, requestPath)
                )
                ) {
                throw new Gardalor.ClientServer.RequestProcessorException("Internal error during proxy request to monitoring server");
            }
        }
    }
}
