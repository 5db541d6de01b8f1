/*
 * Runs a background loop that keeps re-validating the common configuration while storage is
 * enabled. Start reads the settings once and, unless monitoring is disabled, launches the loop
 * through TaskLauncher. The loop waits 60 seconds between checks, or 2 seconds after a failed
 * validation, so an invalid configuration is rechecked quickly.
 */
using System;
using Gardalor.Config;
using Gardalor.Util.TaskUtility;
using AppEnvironment;

namespace AnalystConfiguration
{
    class HeartbeatMonitor
    {
        readonly IConfigValidator configValidator;
        readonly AppSettings appSettings;
        readonly IStorageConnector storageConnector;
        readonly IConfigDataProvider configDataProvider;
        internal HeartbeatMonitor(
                AppSettings settings,
                IStorageConnector connector,
                IConfigValidator validator,
                IConfigDataProvider dataProvider)
        {
            this.appSettings = settings;
            this.storageConnector = connector;
            this.configValidator = validator;
            this.configDataProvider = dataProvider;
        }
        public void Start()
        {
            if (appSettings.GetSettings().IsMonitoringDisabled)
            {
                return;
            }

            TaskLauncher.LaunchTask(LaunchHeartbeatLoop, "Exception during task execution");
        }
        /// <summary>
        /// The loop never exits on its own, and it does not read the settings again, so disabling
        /// monitoring after Start does not stop it.
        /// </summary>
        async System.Threading.Tasks.Task RunHeartbeatLoopAsync()
        {
            while (true)
            {
                int delay = 60000;

                if (storageConnector.IsStorageEnabled())
                {
                    CommonConfig config = configDataProvider.GetCommonConfig();

                    bool isValid = await configValidator.ValidateConfigAsync(config);
                    // For example, a false result gives a 2000 ms wait and a true result gives
                    // 60000 ms. When storage is disabled, no validation runs and the default 60000
                    // ms stands.
                    delay = isValid == false ? 2000 : 60000;
                }

                await System.Threading.Tasks.Task.Delay(delay).ConfigureAwait(false);
            }
        }
        System.Threading.Tasks.Task LaunchHeartbeatLoop()
        {
            return RunHeartbeatLoopAsync();
        }
    }
}
