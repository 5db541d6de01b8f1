using Lanviza.Settings.GeneralSettings;
using FPuwtrlniVJtOi8EbWOB;
using System.Threading;
using System.Threading.Tasks;

namespace EventForwarding
{
    using hrjlpr5erxFUAtjfVvjY;

    /// <summary>
    /// Keys pollers by general settings, so channels with equal connection settings share one
    /// EventSource.
    /// </summary>
    internal class ConsumerManager
        : ConsumerRegistry<EventSource, LanvizaGeneralSettings, EventSourceFactory>
    {

    }

    internal class EventSourceFactory
        : EventSourceFactoryBase<EventSource, LanvizaGeneralSettings>
    {
        /// <summary>
        /// Completes synchronously; the cancellation token is not observed here.
        /// </summary>
        public Task<EventSource> CreateEventSource(LanvizaGeneralSettings settings, CancellationToken cancellationToken)
        {
            var options = new EventSourceOptions(settings);
            return Task.FromResult(new EventSource(settings.PollingPeriodMs, options));
        }
    }
}
