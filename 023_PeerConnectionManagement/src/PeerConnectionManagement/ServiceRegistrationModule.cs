/*
 * Binds service contracts to the concrete types that implement them by calling Register on the
 * host's registry, one contract-to-type pair per call, and adds no sub-modules. Some
 * implementations serve more than one contract: PeerToPeerController backs both PeerClientBase and
 * IPeerToPeerService, and CloudConnectionStore backs both IConnectionInfoHolder and
 * IUserConnectionListener.
 */
using CloudMergeUtilities;
namespace PeerConnectionManagement
{
    public class ServiceRegistrationModule : AppServices.HostModule
    {
        /// <summary>
        /// The context argument is not read; each Register call pairs its first type argument, the
        /// contract, with its second, the type supplied for it.
        /// </summary>
        public override void RegisterServices(AppServices.ModuleServiceRegistry registry, AppServices.ModuleRegistrationContext context)
        {
            registry.Register<CloudMergeUtilities.ApiEndpointProvider, CloudUrlProvider>();
            registry.Register<CloudMergeUtilities.CloudAuthClient, CloudSystemClient>();
            // Two peer-server client types are registered, PeerServerClient here and
            // PeerServerClient2 on the next line, so these two contracts resolve to different
            // types.
            registry.Register<IPeerServerInfoProvider, PeerServerClient>();
            registry.Register<CloudMergeUtilities.IPeerServerClientBase, PeerServerClient2> ();
            registry.Register<ICloudApiClient, CloudRequestClient>();
            registry.Register<IConnectionAcceptor, StunEndPointResolver>();
            registry.Register<CloudMergeUtilities.IPeerConnectionProvider, PeerConnectionProvider>();
            registry.Register<CloudMergeUtilities.IPeerConnector, PeerConnector>();
            registry.Register<CloudMergeUtilities.PeerConnection, PeerConnectionManager>();
            registry.Register<IPeerSessionControl, SignalServerConnection> ();
            registry.Register<CloudMergeUtilities.PeerClientBase, PeerToPeerController>();
            // The server follows its config through this part's peer-to-peer controller.
            registry.Register<AppServices.IPeerToPeerService, PeerToPeerController>();
            registry.Register<CloudMergeUtilities.CloudClient, CloudSyncService>();
            registry.Register<CloudMergeUtilities.IStunServerProvider, StunServerProvider>();
            registry.Register<CloudMergeUtilities.ICriticalConfigChangeHandler, CriticalConfigChangeHandler>();
            registry.Register<CloudMergeUtilities.IConnectionInfoHolder, CloudConnectionStore>();
            // Same implementation as the line above, so both of these contracts resolve to
            // CloudConnectionStore.
            registry.Register<IUserConnectionListener, CloudConnectionStore>();
            registry.Register<ISignalServerSelector, CloudConfigMerger>();
            registry.Register<CloudMergeUtilities.ICloudConnectionService, CloudConnectionService>();
            // The plan registry CloudConnectionService takes (ConfigStorage), and its config cache.
            registry.Register<ConfigStorage.IPlanRegistry, ConfigStorage.PlanRegistry>();
            registry.Register<ConfigStorage.IConfigCache, ConfigStorage.ConfigCache>();
        }

        /// <summary>
        /// Left empty, so this module contributes no sub-modules of its own.
        /// </summary>
        public override void RegisterSubModules(AppServices.SubModuleRegistry registry, AppServices.ModuleRegistrationContext context)
        {
        }
    }
}
