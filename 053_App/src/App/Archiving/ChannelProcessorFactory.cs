/*
 * Keeps the dependencies given to its constructor and builds a fresh ArchiveSearchService from
 * them on every Create call. Nothing is cached, so each search object is separate while sharing
 * the same server store, connection pool, frames receiver factory, config readers and clock. The
 * factory adds no logic of its own beyond this hand-off.
 */
namespace App.Archiving {
    
    
    internal class ChannelProcessorFactory : AppServices.IChannelProcessorFactory, DeviceTypes.IArchiveServerLocator {
        
        private readonly AppServices.ArchiveServerStore serverStore;
        
        private readonly AppServices.IConnectionPool connectionPool;
        
        private readonly AppServices.IArchiveFramesReceiverFactory framesReceiverFactory;
        
        private readonly IChannelsConfigReader channelsConfigReader;
        
        private readonly global::Gardalor.Config.IMultiServerConfigReader multiServerConfigReader;
        
        private readonly global::Gardalor.Config.IGeneralConfigParamsReader generalConfigParamsReader;
        
        private readonly AppServices.IClock clock;

        /// <summary>
        /// Arguments are stored as given without checks and later passed on unchanged, in the same
        /// order, to the ArchiveSearchService constructor.
        /// </summary>
        public ChannelProcessorFactory(AppServices.ArchiveServerStore serverStore, AppServices.IConnectionPool connectionPool, AppServices.IArchiveFramesReceiverFactory framesReceiverFactory, IChannelsConfigReader channelsConfigReader, global::Gardalor.Config.IMultiServerConfigReader multiServerConfigReader, global::Gardalor.Config.IGeneralConfigParamsReader generalConfigParamsReader, AppServices.IClock clock) {
            this.serverStore = serverStore;
            this.connectionPool = connectionPool;
            this.framesReceiverFactory = framesReceiverFactory;
            this.channelsConfigReader = channelsConfigReader;
            this.multiServerConfigReader = multiServerConfigReader;
            this.generalConfigParamsReader = generalConfigParamsReader;
            this.clock = clock;
        }

        /// <summary>
        /// Each call returns a new instance; callers that need one shared search object must keep
        /// the result themselves.
        /// </summary>
        public DeviceTypes.IArchiveSearch Create() {
            return new ArchiveSearchService(serverStore, connectionPool, framesReceiverFactory, channelsConfigReader, multiServerConfigReader, generalConfigParamsReader, clock);
        }
    }
}
