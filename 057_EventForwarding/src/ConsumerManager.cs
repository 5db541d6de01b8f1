/*
 * Supplies the loader the shared consumer registry uses to build an event receiver from general
 * settings; ConsumerManager only fixes the registry's type arguments.
 */
using Lanviza.Settings.GeneralSettings;
using PluginTools;
using FtpFileSync;
using System.Threading;
using System.Threading.Tasks;

namespace EventForwarding
{
    internal class ConsumerManager
        : SharedConsumerRegistry<EventReceiver, LanvizaGeneralSettings, EventSourceFactory>
    {

    }

    internal class EventSourceFactory
        : ISharedSourceLoader<EventReceiver, LanvizaGeneralSettings>
    {
        public Task<EventReceiver> LoadAsync(LanvizaGeneralSettings settings, CancellationToken cancellationToken)
        {
            var options = new FtpConnector(settings);
            // Built synchronously and returned as an already completed task.
            return Task.FromResult(new EventReceiver(settings.PollingPeriodMs, options));
        }
    }
}
