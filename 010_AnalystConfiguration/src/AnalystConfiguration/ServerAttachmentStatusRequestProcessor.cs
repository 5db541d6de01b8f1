/*
 * Reports whether a given server is attached by asking the config provider for its attachment
 * status. The redirect base gets the storage connector and the provider, and this class supplies
 * only the local result.
 */
using Gardalor;
using Gardalor.ClientServer;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class ServerAttachmentStatusRequestProcessor
        : StreamedRedirectProcessor
            <ServerAttachmentStatusRequest, Box<ServerAttachmentStatus>>
    {
        private readonly IConfigDataProvider configDataProvider;

        public ServerAttachmentStatusRequestProcessor(IVideowallServerContext context, IAppServiceHost host)
            : base(host.StorageConnector(), context.ConfigDataProvider())
        {
            configDataProvider = context.ConfigDataProvider();
        }

        protected override Box<ServerAttachmentStatus> CreateLocalResult(ServerAttachmentStatusRequest request)
        {
            // Wrapped in Box to match the processor's declared result type,
            // Box<ServerAttachmentStatus>.
            return new Box<ServerAttachmentStatus>(
                configDataProvider.GetServerAttachmentStatus(request.ServerId));
        }
    }
}
