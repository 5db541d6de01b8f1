/*
 * Registers the archive hub client, frame stream, uploader and DownloadComponentFactory with
 * Autofac; the factory serves IAgentSessionFactory, IHubArchiveInvoker and itself, and by default
 * each resolution gets a new instance.
 */
using ArchiveEpisodesAgent.WebSockets;
using Autofac;

namespace AgentCore
{
    class CoreServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DownloadComponentFactory>().As<IAgentSessionFactory>().As<IHubArchiveInvoker>()
                .AsSelf();
            builder.RegisterType<ArchiveHubClient>().AsSelf();
            builder.RegisterType<EpisodeFrameStream>().AsSelf();
            builder.RegisterType<ArchiveEpisodeUploader>().AsSelf();
        }
    }
}
