/*
 * Answers a face-recognition database size request with the largest licensed database size among
 * the configured servers. The redirect base receives the storage connector and the config
 * provider, and this class supplies only the locally computed value.
 */
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.ClientServer.FaceRecognitionLicense;
using Gardalor.Config;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = false, NeedAuth = false, NeedConfig = true, NeedLicense = true, CanExecuteWhenIncorrectState = false)]
    class FaceRecognDatabaseSizeRequestProcessor : StreamedRedirectProcessor<FaceRecognDatabaseSizeRequest, object>
    {
        private readonly IConfigDataProvider configDataProvider;

        public FaceRecognDatabaseSizeRequestProcessor(IVideowallServerContext context, IAppServiceHost host)
            : base(host.StorageConnector(), context.ConfigDataProvider())
        {
            configDataProvider = context.ConfigDataProvider();
        }

        protected override object CreateLocalResult(FaceRecognDatabaseSizeRequest request)
        {
            // Example: two servers licensed for 1000 and 5000 give 5000, which is returned boxed
            // as object.
            return configDataProvider
                .GetCommonConfig()
                .Servers
                .Select(server => server.LicParams)
                .Select(@params => @params.MaxFaceRecognDatabaseSize)
                .Max();
        }
    }
}
