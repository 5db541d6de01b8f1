/*
 * Starts on multicast and switches between the multicast and unicast sources, checking at most
 * once per switch-timer interval on each read attempt or failed connect. Multicast gives way to
 * unicast when it has no data and unicast is not suppressed; unicast gives way back once a
 * multicast probe succeeds. Each switch publishes an event and takes effect at the next reconnect.
 */
namespace App.Archiving
{
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Config.CameraStreams;
    using Gardalor.Config;
    using AppServices;
    using DeviceTypes;

    /// <summary>
    /// Мост, переключающий получение потока между <see cref="MulticastStrategy"/> и <see cref="UnicastStrategy"/>.
    /// </summary>
    public class SwitchingStrategy : SwitchableStreamProvider
    {
        private readonly IFrameSource _multicastStrategy;
        private readonly IFrameSource _unicastStrategy;
        private readonly Logger _logger;
        private readonly IntervalTimer _switchCounter = new IntervalTimer(10000);

        public SwitchingStrategy(ConnectionParameters connectionParams, SubStreamParameters subStreamParams) : base(connectionParams, subStreamParams)
        {
            _logger = ErrorLogger.GetInstance("MulticastAnalytics");
            _multicastStrategy = new MulticastStrategy(connectionParams, subStreamParams);

            _unicastStrategy = new UnicastStrategy(connectionParams, subStreamParams);
            SetActive(_multicastStrategy);
        }

        /// <summary>
        /// Must run before the first connect, because the multicast source needs its endpoints and
        /// config.
        /// </summary>
        internal void ConfigureMulticast(IMultiServerConfigReader config, ICameraStreamSettingsProvider settingsProvider)
        {
            ((MulticastStrategy)_multicastStrategy).ApplyConfiguration(config, settingsProvider);
        }

        /// <inheritdoc/>
        protected override void OnBeforeFrameRead(IFrameSource origin)
        {
            CheckStrategyChange(origin);
        }

        /// <inheritdoc/>
        protected override void OnConnectFailed(IFrameSource origin)
        {
            CheckStrategyChange(origin);
        }

        private void CheckStrategyChange(IFrameSource origin)
        {
            // Sources are compared by reference to tell which one raised the callback.
            var isUnicastStrategy = origin == _unicastStrategy;
            if (!_switchCounter.Check()){
                return;
            }

            // The timer restarts whenever the check passes, switch or not, so checks are at least
            // one interval apart.
            _switchCounter.ResetCounter();
            // Leaves multicast when its last read or probe got no data, unless unicast is
            // suppressed in the connection parameters.
            if (!ConnectionParams.IsUnicastSuppressed && !isUnicastStrategy && !_multicastStrategy.IsReady())
            {
                SetActive(_unicastStrategy);
                PublishEvent(new SwitchToUnicastEvent());
                _logger.Warn("Switching on Unicast strategy.");
                return;
            }
            else if (isUnicastStrategy && _multicastStrategy.IsAlive())
            {
                // Reached only from unicast when a multicast IsAlive probe succeeds; that probe
                // opens and closes a socket, so the timer limits how often it runs.
                SetActive(_multicastStrategy);
                PublishEvent(new SwitchToMulticastEvent());
                _logger.Warn("Switching to Multicast strategy.");
                return;
            }
        }
    }
}
