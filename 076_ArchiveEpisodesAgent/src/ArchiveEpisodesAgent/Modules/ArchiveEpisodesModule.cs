/*
 * Registers the episode services factory with Autofac and exposes it again as
 * IArchiveServiceConnectionFactory by resolving the concrete type. Both registrations are per
 * dependency, so every resolve gets a new factory. PreserveExistingDefaults keeps any earlier
 * registration as the default.
 */
using Autofac;

namespace ArchiveEpisodesAgent.Modules
{
    internal class ArchiveEpisodesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new ArchiveEpisodes.SignalrArchiveServiceEpisodesServicesFactory())
                .InstancePerDependency()
                .PreserveExistingDefaults();

            builder.Register(
                    c =>
                    {
                        var context = c.Resolve<IComponentContext>();
                        return (ArchiveEpisodes.IArchiveServiceConnectionFactory)
                            context.Resolve<ArchiveEpisodes.SignalrArchiveServiceEpisodesServicesFactory>();
                    })
                .InstancePerDependency()
                .PreserveExistingDefaults();
        }
    }
}
