/*
 * A server module that pulls in no submodules and maps five connection-related service types to
 * singleton implementations when the host calls RegisterServices.
 */
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Модуль регистрации сервисов удалённых подключений
    /// </summary>
    public class CoreServicesModule : ServerModuleBase
    {
        /// <summary>
        /// Left empty on purpose: this module depends on no other modules.
        /// </summary>
        public override void RegisterSubModules(ModuleRegistrar modules, ServiceContext context)
        {
        }
        public override void RegisterServices(ServiceRegistrar services, ServiceContext context)
        {
            services.AddSingleton<IConnectionLimiter, ConnectionLimitManager>();
            services.AddSingleton<ConnectionRegistry, RemoteConnectionTracker>();
            services.AddSingleton<IEventPublisher, CoreEventPublisher>();
            services.AddSingleton<IRemoteConnectionRegistry, LockedConnectionRegistry>();
            services.AddSingleton<IRemoteClientControl, MultiServerClientConnectionsService>();
        }
    }
}
