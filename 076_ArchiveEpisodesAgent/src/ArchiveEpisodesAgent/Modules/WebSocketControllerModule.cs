/*
 * Registers the binary frame processor and the upload command processor in Autofac. Each resolve
 * gets a fresh instance, and neither registration replaces one made earlier.
 */
using Autofac;
using ArchiveEpisodesAgent.WebSockets;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;

namespace ArchiveEpisodesAgent.Modules
{
    public class WebSocketControllerModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new WebSocketBinaryFrameProcessor())
                .InstancePerDependency()
                .PreserveExistingDefaults();

            builder.Register(c => new ArchiveEpisodeUploadCommandProcessor())
                .InstancePerDependency()
                .PreserveExistingDefaults();
        }
    }
}
