using ExternalSystems.Common.Events;
using DorraTro.Common;
using DorraTro.Settings.GeneralSettings;
using System.Threading;
using System.Threading.Tasks;

namespace PluginHost
{
    /// <summary>
    /// Builds the consumer that polls the access system every PollingPeriodMs. Creation is
    /// synchronous, so the token is never checked.
    /// </summary>
    class PollingProvider : IConsumerProvider<Consumer, DorraTroGeneralSettings>
    {
        public Task<Consumer> PollAsync(DorraTroGeneralSettings generalSettings, CancellationToken cancellationToken)
        {
            return Task.FromResult<Consumer>(new Consumer(new DorraTroClient(generalSettings), generalSettings.PollingPeriodMs));
        }
    }
}
