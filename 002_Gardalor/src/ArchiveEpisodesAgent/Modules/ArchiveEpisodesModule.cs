/*
 * Registers the archive episode services with Autofac. The factory is exposed both as itself and
 * as the connection and loader factory interfaces. The connection, downloader and uploader resolve
 * only by concrete type. Nothing sets a lifetime, so Autofac's default applies and each resolution
 * creates a new instance.
 */
using ArchiveEpisodesAgent.ArchiveEpisodes;
using Autofac;

namespace ArchiveEpisodesAgent.Modules
{
    internal class ArchiveEpisodesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterType<SignalrArchiveServiceEpisodesServicesFactory>()
                .As<IArchiveServiceConnectionFactory>()
                .As<ISignalrArchiveEpisodesLoadersFactory>()
                .AsSelf();

            builder
                .RegisterType<SignalrArchiveServiceConnection>()
                .AsSelf();

            builder
                .RegisterType<SignalrArchiveEpisodeDownloader>()
                .AsSelf();

            builder
                .RegisterType<SignalrArchiveEpisodeUploader>()
                .AsSelf();
        }
    }
}
