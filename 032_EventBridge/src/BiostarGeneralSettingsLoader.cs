/*
 * Provides the loader type given to SharedConsumerRegistry. LoadAsync wraps a new
 * BiostarWebSocketClient, built from the general settings, in an EventReceiver and returns it as
 * an already completed task.
 */
using Torvinix.Biostar2.Settings;
using System.Threading;
using System.Threading.Tasks;
using EventReceiver = BioStar.Rest.Models.EventReceiver;
using BiostarWebSocketClient = BioStar.Rest.Models.BiostarWebSocketClient;

namespace EventBridge
{
    internal class BiostarGeneralSettingsLoader : PluginTools.ISharedSourceLoader<EventReceiver, BiostarGeneralSettings>
    {
        public Task<EventReceiver> LoadAsync(BiostarGeneralSettings settings, CancellationToken cancellationToken)
        {
            return Task.FromResult(new EventReceiver(new BiostarWebSocketClient(settings)));
        }
    }
}
