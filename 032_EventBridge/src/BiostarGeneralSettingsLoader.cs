using Torvinix.Biostar2.Settings;
using System.Threading;
using System.Threading.Tasks;
using q79Qc35TYxDWjap76FV4 = BioStar.Rest.Models.EventReceiver;
using GTs1RH5TvDb7pwyqmyHf = BioStar.Rest.Models.BiostarWebSocketClient;

namespace EventBridge
{
    /// <summary>
    /// Builds the connection object straight from the general settings. It neither waits nor reads
    /// the cancellation token.
    /// </summary>
    internal class BiostarGeneralSettingsLoader : FPuwtrlniVJtOi8EbWOB.XgDhKJo3hcv8Q4F4YIBM<q79Qc35TYxDWjap76FV4, BiostarGeneralSettings>
    {
        public Task<q79Qc35TYxDWjap76FV4> LoadAsync(BiostarGeneralSettings a, CancellationToken b)
        {
            return Task.FromResult(new q79Qc35TYxDWjap76FV4(new GTs1RH5TvDb7pwyqmyHf(a)));
        }
    }
}
