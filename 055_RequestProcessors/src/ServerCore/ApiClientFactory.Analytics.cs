using Gardalor.Config;

namespace ServerCore
{
    public partial class ApiClientFactory
    {
        /// <summary>This server is a video analytics server: the common config marks its server so.</summary>
        public bool IsAnalyticsServer()
        {
            var services = AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider();
            if (services == null || !services.IsRegistered(typeof(ICommonConfigController)))
                return false;
            var config = services.GetService<ICommonConfigController>().GetCommonConfig();
            return config?.GetServerOrNull(ServerCoreAccessor.GetServerId())?.IsVideoAnalyticsServer() == true;
        }

        /// <summary>A video analytics server sends no channel of its own to another one (the remote analytics service's off switch).</summary>
    }
}
