namespace RequestProcessors
{
    using Gardalor;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using Gardalor.ConfigProviding;
    using Gardalor.ConfigProviding.Requests;
    using Gardalor.Network;
    using Gardalor.Util;
    using Gardalor.VideoAnalyticsServer;
    using Logging;
    using ServerCore;
    using StreamBuffers;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using TaskUtility = Gardalor.Util.TaskUtility;

    /// <summary>
    /// Передает настройки видеоаналитики на сервер,
    /// чтобы потом сервер их передал клиентам.
    /// </summary>
    /// <seealso cref="IAnalyticsCameraRegistry" />
    internal class ServerConfigSynchronizer : IAnalyticsCameraRegistry, IAnalyticsLifecycle
    {
        /// <summary>
        /// The configuration provider
        /// </summary>
        private readonly ISingleServerConfigReader _configProvider;

        /// <summary>
        /// Whether the server reported that the sent config is applied.
        /// </summary>
        private bool _isConfigApplied;

        /// <summary>
        /// The pending configuration steps.
        /// </summary>
        private readonly ConcurrentQueue<ConfigUpdateStep> _pendingSteps = new ConcurrentQueue<ConfigUpdateStep>();

        /// <summary>
        /// The logger
        /// </summary>
        private readonly Logger _logger = LoggerFactory.GetLogger("VideoAnalyticsCommonConfigEditor");

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerConfigSynchronizer"/> class.
        /// </summary>
        /// <param name="configProvider">The configuration provider.</param>
        /// <param name="commonConfigReader">The common configuration reader service.</param>
        public ServerConfigSynchronizer(ISingleServerConfigReader configProvider, ICommonConfigController commonConfigReader)   // the change event is the controller's (029)
        {
            _configProvider = configProvider;
            // The handler is attached before the worker starts, so a change event from the first
            // save cannot be missed.
            commonConfigReader.ConfigOnServerChanged += OnConfigOnServerChanged;

            // The worker loop runs for the lifetime of the process and is the only place where
            // queued steps are applied.
            TaskUtility.TaskLauncher.LaunchTask(Handle, "Exception during task execution");
        }

        /// <inheritdoc />
        public async Task RegisterCameraAsync(AnalyticsCameraInfo cameraInfo)
        {
            // The step is created with the server id as it is at the time of the call.
            Guid id = _configProvider.TryGetServerId();
            var configAction = new AnalyticsCameraChannelUpdater(cameraInfo, id);
            _pendingSteps.Enqueue(configAction);
            await WaitForResult(configAction);
        }

        /// <inheritdoc />
        public async Task RemoveCameraAsync(Guid cameraId)
        {
            var configAction = new ChannelRemovalUpdater(cameraId);
            _pendingSteps.Enqueue(configAction);
            await WaitForResult(configAction);
        }

        /// <summary>
        /// Waits until the configuration step is performed.
        /// </summary>
        /// <param name="configAction">The configuration step.</param>
        /// <returns>A task resolved when the step is performed.</returns>
        /// <exception cref="ServerCommandException">Did not wait for the operation or failed to perform configuration</exception>
        private async Task WaitForResult(ConfigUpdateStep configAction)
        {
            var cancellationTokenSource = new CancellationTokenSource(20000);

            // A false result means the 20-second timeout ran out before the worker marked this
            // step. The step stays queued or in progress and may still reach the server later.
            if (!await configAction.GetCompletionEvent().WaitOneAsync(cancellationTokenSource.Token))
            {
                throw new ServerCommandException("Did not wait for the operation");
            }

            // The completion event is also set when the save failed, so the outcome has to be
            // checked separately.
            if (!configAction.GetIsDone())
            {
                throw new ServerCommandException("Failed to perform configuration");
            }
        }

        /// <summary>
        /// Handles this instance.
        /// </summary>
        /// <returns>A task resolved when the operation is complete.</returns>
        private async Task Handle()
        {
            while (true)
            {
                try
                {
                    try
                    {
                        // The delay in the finally block still runs after this continue, so an
                        // empty queue is polled every 5 seconds rather than in a busy loop.
                        if (_pendingSteps.IsEmpty)
                        {
                            continue;
                        }

                        // Every step queued so far is drained into one copy of the config, so
                        // several registrations and removals go to the server in a single save,
                        // and all of them share its outcome.
                        CommonConfig commonConfig = RestoreConfig(out List<ConfigUpdateStep> actions);
                        bool success = await ApplyConfigOnServer(commonConfig);

                        foreach (ConfigUpdateStep action in actions)
                        {
                            action.MarkDone(success);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Error applying configs");
                    }
                }
                finally
                {
                    // Because of this delay, a queued step can wait up to 5 seconds before it is
                    // sent.
                    await Task.Delay(5000);
                }
            }
        }

        /// <summary>
        /// Restores the config.
        /// </summary>
        /// <returns>The restored config.</returns>
        private CommonConfig RestoreConfig(out List<ConfigUpdateStep> actions)
        {
            actions = new List<ConfigUpdateStep>();

            // Steps are applied to a deep copy, so the provider's current config is not changed
            // before the server accepts the result.
            CommonConfig commonConfig = LogicDriveListHelper.DeepCopy<CommonConfig>(_configProvider.TryGetSingleServerConfig().Config);

            // Steps enqueued while this loop runs are taken into the same batch.
            while (!_pendingSteps.IsEmpty)
            {
                if (!_pendingSteps.TryDequeue(out ConfigUpdateStep action))
                {
                    _logger.Error("Failed to get an element from the queue");
                    continue;
                }

                // If Apply throws, the steps already dequeued are never marked, and their callers
                // only get the timeout.
                action.Apply(commonConfig);
                actions.Add(action);
            }

            return commonConfig;
        }

        /// <summary>
        /// Applies the configuration on server.
        /// </summary>
        /// <param name="commonConfig">The configuration to apply.</param>
        /// <returns>
        ///   <c>true</c> if the configuration applied successfully; otherwise, <c>false</c>.
        /// </returns>
        private async Task<bool> ApplyConfigOnServer(CommonConfig commonConfig)
        {
            // send saving config op on server
            AuthInfo connection = AuthInfo.GetCurrent();
            NetworkProtocol protocol = NetworkProtocolProvider.GetProtocol();
            Guid serverId = _configProvider.TryGetServerId();

            // The address comes from this server's entry in the config being sent, not from a
            // separate lookup.
            ServerUrls server = commonConfig.Servers.FirstOrDefault(s => s.Id == serverId).GetServerUrls(protocol);
            var configProviderRequestSender = new ConfigProviderRequestSender(server, connection);

            bool SendConfigToServer()
            {
                try
                {
                    // The flag is cleared before the save, so only a change event raised after
                    // this point can end the wait below.
                    _isConfigApplied = false;
                    configProviderRequestSender.SaveConfig(commonConfig);
                    _logger.Info("Config sent to the server");

                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error sending configs to server");
                    return false;
                }
            }

            if (!await TaskUtility.TaskLauncher.RunLongRunningTaskAsync(SendConfigToServer))
            {
                return false;
            }

            // A ConfigOnServerChanged event ends this wait. It is bounded by the same 20 seconds
            // that callers wait, so the worker loop moves on if the event never fires.
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(20000);
            while (!_isConfigApplied && DateTime.UtcNow < deadline)
            {
                await Task.Delay(300);
            }

            return _isConfigApplied;
        }

        /// <summary>
        /// Called when [configuration on server changed].
        /// </summary>
        private void OnConfigOnServerChanged()
        {
            _logger.Info("The config is applied");

            _isConfigApplied = true;
        }
    }
}
