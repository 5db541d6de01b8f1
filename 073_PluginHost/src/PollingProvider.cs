/*
 * Loader the shared registry calls to create a consumer: it wraps a new DorraTroClient built from
 * the general settings and polls at PollingPeriodMs.
 */
using ExternalSystems.Common.Events;
using AccessEvent = DorraTro.Client.EventMessage;
using Consumer = DeviceTreeModels.EventReceiver;
using PluginTools;
using DorraTro.Client;
using DorraTro.Settings.GeneralSettings;
using System.Threading;
using System.Threading.Tasks;

namespace PluginHost
{
    class PollingProvider : ISharedSourceLoader<Consumer, DorraTroGeneralSettings>
    {
        public Task<Consumer> LoadAsync(DorraTroGeneralSettings generalSettings, CancellationToken cancellationToken)
        {
            // Completes synchronously; the cancellation token is never consulted.
            return Task.FromResult<Consumer>(new Consumer(new DorraTroClient(generalSettings), generalSettings.PollingPeriodMs));
        }
    }
}
