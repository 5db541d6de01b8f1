/*
 * Registers the WebSocket command handling types with Autofac. The generator is the only singleton
 * here. Both the upload command processor and the binary frame processor take it as a dependency,
 * so frames pushed by one reach enumerators created by the other. The remaining types use
 * Autofac's default instance-per-dependency lifetime.
 */
using ArchiveEpisodesAgent.WebSockets;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;
using ArchiveEpisodesAgent.WebSockets.Factories;
using Gardalor.Network.WebSockets.Dto;
using Autofac;

using IWebSocketConnectionControllerFactory = ArchiveEpisodesAgent.WebSockets.Factories.IWebSocketConnectionControllerFactory;
using WebSocketConnectionControllerFactory = ArchiveEpisodesAgent.WebSockets.Factories.WebSocketConnectionControllerFactory;

namespace ArchiveEpisodesAgent.Modules
{
    public class WebSocketControllerModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterType<ArchiveEpisodesCommandProcessorsStorage>()
                .As<IArchiveEpisodesCommandProcessorsStorage>()
                .AsSelf();

            builder
                .RegisterType<ArchiveEpisodeUploadCommandProcessor>()
                .AsSelf();
            
            builder
                .RegisterType<ArchiveEpisodeDownloadCommandProcessor>()
                .AsSelf();

            builder
               .RegisterType<KeepAliveCommandProcessor>()
               .AsSelf();

            builder
                .RegisterType<WebSocketConnectionControllerFactory>()
                .As<IWebSocketConnectionControllerFactory>()
                .AsSelf();
            
            builder
                .RegisterType<WebSocketConnectionController>()
                .AsSelf();

            // There is one generator per container, so upload IDs share a single namespace across
            // every connection that resolves from it.
            builder
                .RegisterType<FramesEnumeratorsGenerator>()
                .As<IFramesEnumeratorsGenerator>()
                .SingleInstance();

            // Registered only by interface, so a resolve of the concrete CommandResponseFactory
            // type fails.
            builder
                .RegisterType<CommandResponseFactory>()
                .As<ICommandResponseFactory>();

            builder
                .RegisterType<WebSocketBinaryFrameProcessor>()
                .AsSelf();
        }
    }
}
