/*
 * Registers the agent's connection, episode upload and download, keep-alive, socket and frame
 * handling types with Autofac. Each type is created anew per resolution except the frame buffer
 * registry, which is shared. Types registered with AsSelf resolve both through their interface and
 * as themselves; ResponseFactory resolves only through IMessageFactory.
 */
using Microsoft.Extensions.Logging;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets;

namespace AgentCore
{
    public class AgentServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CommandProcessorResolver>()
                .As<IAgentConnection>()
                .AsSelf();

            builder.RegisterType<ArchiveEpisodeUploadHandler>()
                .AsSelf();

            builder.RegisterType<ArchiveEpisodeDownloadHandler>()
                .AsSelf();

            builder.RegisterType<KeepAliveHandler>()
                .AsSelf();

            builder.RegisterType<RequestScopedResolver>()
                .As<IHttpAuthorizer>()
                .AsSelf();

            builder.RegisterType<ArchiveSocketHandler>()
                .AsSelf();

            // SingleInstance makes every consumer, including each FrameMessageHandler, store
            // frames into the same registry for the container's lifetime.
            builder.RegisterType<RawFrameRouter>()
                .As<IFrameBufferRegistry>()
                .SingleInstance();

            builder.RegisterType<ResponseFactory>()
                .As<IMessageFactory>();

            builder.RegisterType<FrameMessageHandler>()
                .AsSelf();
        }
    }
}
