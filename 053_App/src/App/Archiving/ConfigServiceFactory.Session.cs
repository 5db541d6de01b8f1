namespace App.Archiving {
    
    
    // The archive session of the config service factory (playback: left out of the build with the
    // playback files, see the csproj).
    partial class ConfigServiceFactory {
        
        public AppServices.IArchiveFramesReceiverFactory CreateChannelSession(AppServices.IArchiveSource archiveSource, AppServices.IArchiveFramesReceiverFactory receiverFactory) {
            return new ArchiveSourceReceiverFactory(archiveSource, receiverFactory);
        }
    }
}
